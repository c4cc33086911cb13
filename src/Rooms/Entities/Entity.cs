/*
 * Base for all room entities: assigns a room-unique id and spawn time on construction and stores a
 * position that subclasses may resolve differently.
 */
using Humper.Base;
using Humper.Responses;

namespace Worker.Rooms.Entities {
    public abstract class Entity {
        public Vector2 Position => _position;
        public readonly int entityId;
        public long startTime;
        
        protected Vector2 _position;
        
        public Entity() {
            // Post-increment plus one: with entityCount at 0, the first entity gets id 1 and the
            // counter becomes 1.
            entityId = ConnectionManager.Instance.room.entityCount++ + 1;
            startTime = ConnectionManager.Instance.room.clock.Time;
        }

        /// <summary>
        /// The base version ignores time and response and only stores the position.
        /// </summary>
        public virtual void SetPosition(Vector2 targetPos, long time, CollisionResponses response) {
            _position = targetPos;
        }

        public abstract void Tick();
        public abstract void Dispose();
    }
}
