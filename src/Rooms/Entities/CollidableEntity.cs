/*
 * Wraps an entity in a collision-world hitbox, so each position change goes through collision
 * resolution. The resolved position is then recorded with a timestamp in a bounded history, and
 * OnMove is raised with the old and new positions. LivingEntity.FindNearestPosition later searches
 * that history.
 */
using System;
using System.Collections.Generic;
using Resources;
using Humper.Base;
using Humper.Responses;

namespace Worker.Rooms.Entities {
    public class OnMoveEventArgs : EventArgs {
        public readonly Vector2 oldPos;
        public readonly Vector2 newPos;
        
        public OnMoveEventArgs(Vector2  newOldPos, Vector2 newNewPos) {
            oldPos = newOldPos;
            newPos = newNewPos;
        }
    }

    public class CollidableEntity : Entity {
        public event EventHandler<OnMoveEventArgs> OnMove;
        
        protected readonly Hitbox hitbox;

        protected readonly CollisionResponses response;

        public readonly List<MovementHistory> movementHistory;

        public CollidableEntity(Vector2 startPos, float size, CollisionTag tag,
            CollisionResponses newResponse) {
            movementHistory = new List<MovementHistory>();
            
            response = newResponse;
            hitbox = new Hitbox(this, size, tag);

            // Runs after the base Entity constructor, so startTime already holds the room clock,
            // and the initial placement becomes the first history entry.
            SetPosition(startPos, startTime, CollisionResponses.None);
        }

        public override void SetPosition(Vector2 targetPos, long time, CollisionResponses response) {
            Vector2 oldPosition = Position;
            // The stored position is where the hitbox ended up after collisions, which can differ
            // from targetPos.
            _position = hitbox.Move(targetPos, response);
            movementHistory.Add(new MovementHistory(time, _position));

            // Keeps at most 20 entries by dropping the oldest.
            if (movementHistory.Count > 20) {
                movementHistory.RemoveAt(0);
            }
            
            // Skipped on the very first placement, when there is no earlier position to report.
            if(movementHistory.Count > 1)
                this.OnMove?.Invoke(this, new OnMoveEventArgs(oldPosition, Position));
        }

        public override void Tick() { }

        public override void Dispose() { }
    }

    public class MovementHistory {
        public readonly long time;
        public readonly Vector2 position;

        public MovementHistory(long newTime, Vector2 newPosition) {
            time = newTime;
            position = newPosition;
        }
    }
}
