/*
 * Behavior step that moves its owner toward a random nearby target, picks a new one on arrival or
 * when blocked, and broadcasts each move to nearby clients. The random source is seeded with the
 * owner's entityId, so equal ids produce the same sequence of offsets.
 */
using System;

using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;

using Humper.Base;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Logic
{
    public class Wander : EnemyLogic
    {
        private Vector2 targetPos;

        private float speed;

        private int range;

        private Random r;

        private bool smooth;

        public Wander(int newRange, float newSpeed, Enemy newOwner, bool newSmooth = false) : base(newOwner)
        {
            // Because the target starts at the owner's own position, the first call picks a new
            // target.
            targetPos = owner.Position;

            range = newRange;
            speed = newSpeed;

            smooth = newSmooth;

            r = new Random(owner.entityId);
        }

        public override void Behave(Character target)
        {
            Vector2 currentPos = owner.Position;
            float s = speed * (owner.stats[4].Value / 100f);

            // Smooth wandering counts anything within 1 unit as arrived; plain wandering counts
            // only within 0.2.
            float dist = smooth ? 1f : 0.2f;
            
            if (Vector2.Distance(currentPos, targetPos) < dist)
            {
                // Picking a target does not move the owner on that call. Offsets per axis are
                // integers from -range/2 to range/2 inclusive: range 5 gives -2..2, while range 1
                // gives only 0.
                targetPos = currentPos + new Vector2(r.Next(-range / 2, range / 2 + 1),
                    r.Next(-range / 2, range / 2 + 1));
            }
            else
            {
                float angle = Maths.ToRadians(Vector2.GetAngleBetween(currentPos, targetPos));

                Vector2 destPos = currentPos + new Vector2(Convert.ToSingle(Math.Cos(angle)) * s,
                    Convert.ToSingle(Math.Sin(angle)) * s);

                owner.SetPosition(destPos, ConnectionManager.Instance.room.clock.Time, Humper.Responses.CollisionResponses.Slide);

                Vector2 newPos = owner.Position;

                ConnectionManager.Instance.room.AddPacketNearby(new MovePacket(owner.entityId, newPos,
                    ConnectionManager.Instance.room.clock.Time), newPos);

                //If we didn't move, change where we are trying to go.
                if (newPos != destPos)
                {
                    targetPos = newPos;
                }
            }
        }
    }
}
