/*
 * Behavior step that moves its owner one speed-scaled step toward the target character while it is
 * farther than distance, and broadcasts the resulting position to nearby clients.
 */
using Humper.Base;
using System;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;


namespace Worker.Rooms.Entities.Enemies.Behaviors.Logic
{
    public class FollowPlayer : EnemyLogic
    {
        private float distance;

        private float speed;

        public FollowPlayer(float newSpeed, float newDistance, Enemy newOwner) : base(newOwner)
        {
            distance = newDistance;
            speed = newSpeed;
        }

        public override void Behave(Character target)
        {
            if (Vector2.Distance(owner.Position, target.Position) > distance)
            {
                // Speed 0.19 with stat 4 at 100 gives 0.19 units per call; stat 4 at 0 yields a
                // zero step.
                float s = speed * (owner.stats[4].Value / 100f);

                // GetAngleBetween's result is converted to radians before Math.Cos and Math.Sin
                // use it.
                float angle = Maths.ToRadians(Vector2.GetAngleBetween(owner.Position, target.Position));

                owner.SetPosition(
                    owner.Position +
                    new Vector2(Convert.ToSingle(Math.Cos(angle)) * s, Convert.ToSingle(Math.Sin(angle)) * s),
                    ConnectionManager.Instance.room.clock.Time, Humper.Responses.CollisionResponses.Slide);

                ConnectionManager.Instance.room.AddPacketNearby(new MovePacket(owner.entityId, owner.Position,
                    ConnectionManager.Instance.room.clock.Time), owner.Position);
            }
        }
    }
}
