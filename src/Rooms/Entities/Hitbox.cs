/*
 * Binds an entity to a square box in the room's collision world. It translates between the
 * entity's centre position and the box's corner coordinates used when creating and moving the box.
 */
using Humper;
using Humper.Base;
using Humper.Responses;

namespace Worker.Rooms.Entities {
    public class Hitbox {
        private IBox hitbox;

        public Hitbox(CollidableEntity owner, float size, CollisionTag tag) {
            hitbox = ConnectionManager.Instance.room.world.Create(GetMidPoint(owner.Position.X, size),
                GetMidPoint(owner.Position.Y, size), size, size, tag);
            // Storing the owner lets world queries cast box.Data back to the entity.
            hitbox.Data = owner;
        }

        public Vector2 Move(Vector2 targetPos, CollisionResponses response) {
            Vector2 position = GetPosition();
            // Width is used for both axes because the box is square, and every collision gets the
            // same response.
            IMovement movement = hitbox.Move(GetMidPoint(targetPos.X, hitbox.Width),
                GetMidPoint(targetPos.Y, hitbox.Width), (collision) => {
                    return response;
                });
            // Returns where the box stopped, as a centre point.
            return movement.Destination.Center;
        }

        public float GetMidPoint(float value, float size) {
            // Turns a centre coordinate into the box's lower edge: centre 10 with size 1 gives
            // 9.5.
            return value - size / 2;
        }

        public Vector2 GetPosition() {
            return hitbox.Bounds.Center;
        }

        /// <summary>
        /// Removes the box, so world queries no longer find this entity.
        /// </summary>
        public void Dispose() {
            ConnectionManager.Instance.room.world.Remove(hitbox);
        }
    }
}
