/*
 * Behavior step that walks its owner toward a fixed targetPos at a speed scaled by stat 4 and
 * snaps onto targetPos once within 0.15 units. Both branches broadcast the owner's position to
 * nearby clients.
 */
using System;

using Humper.Base;

using Worker.Rooms.Entities.Characters;
using Worker.Packets.Server;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Logic
{
    public class MoveTo : EnemyLogic
    {
        private Vector2 targetPos;

        private float speed;

        public MoveTo(Vector2 newTargetPos, float newSpeed, Enemy newOwner) : base(newOwner)
        {
            targetPos = newTargetPos;
            speed = newSpeed;
        }

        public override void Behave(Character target)
        {
            // Speed 0.2 with stat 4 at 50 gives a step of 0.1 per call.
            float s = speed * (owner.stats[4].Value / 100f);
            
            // Inside the 0.15 radius, each call sets the position to targetPos and sends a packet
            // again, so an owner resting on the target still broadcasts on every call.
            if (Vector2.Distance(owner.Position, targetPos) < 0.15f)
            {
                owner.SetPosition(targetPos, ConnectionManager.Instance.room.clock.Time, Humper.Responses.CollisionResponses.Slide);

                ConnectionManager.Instance.room.AddPacketNearby(new MovePacket(owner.entityId, owner.Position,
                    ConnectionManager.Instance.room.clock.Time), owner.Position);
            }
            else
            {
                float angle = Maths.ToRadians(Vector2.GetAngleBetween(owner.Position, targetPos));

                owner.SetPosition(
                    owner.Position +
                    new Vector2(Convert.ToSingle(Math.Cos(angle)) * s, Convert.ToSingle(Math.Sin(angle)) * s),
                    ConnectionManager.Instance.room.clock.Time, Humper.Responses.CollisionResponses.Slide);

                // The packet uses owner.Position after SetPosition, that is, where the Slide
                // response left it.
                ConnectionManager.Instance.room.AddPacketNearby(new MovePacket(owner.entityId, owner.Position,
                    ConnectionManager.Instance.room.clock.Time), owner.Position);
            }
        }
    }
}
