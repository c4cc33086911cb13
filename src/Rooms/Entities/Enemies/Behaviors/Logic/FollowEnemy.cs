/*
 * Behavior step that moves its owner toward another enemy, looked up by entityId in the room,
 * while that enemy is farther than distance, then broadcasts the new position to nearby clients.
 * If that enemy is absent from the room or already close enough, the call does nothing.
 */
using Humper.Base;
using System;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;


namespace Worker.Rooms.Entities.Enemies.Behaviors.Logic
{
    public class FollowEnemy : EnemyLogic
    {
        private float distance;
        private float speed;
        private int entityId;

        public FollowEnemy(float newSpeed, float newDistance, int newEntityId, Enemy newOwner) : base(newOwner)
        {
            speed = newSpeed;
            distance = newDistance;
            entityId = newEntityId;
        }
        public override void Behave(Character target)
        {
            if (ConnectionManager.Instance.room.enemies.ContainsKey(entityId) && Vector2.Distance(owner.Position, ConnectionManager.Instance.room.enemies[entityId].Position) > distance)
            {
                // Stat 4 scales speed as a percentage: speed 0.16 with stat 4 at 150 gives 0.24
                // per call. The full step is taken even if it lands nearer than distance.
                float s = speed * (owner.stats[4].Value / 100f);

                float angle = Maths.ToRadians(Vector2.GetAngleBetween(owner.Position, ConnectionManager.Instance.room.enemies[entityId].Position));

                owner.SetPosition(
                    owner.Position +
                    new Vector2(Convert.ToSingle(Math.Cos(angle)) * s, Convert.ToSingle(Math.Sin(angle)) * s),
                    ConnectionManager.Instance.room.clock.Time, Humper.Responses.CollisionResponses.Slide);

                // The packet reads owner.Position after SetPosition, so it carries where the Slide
                // collision response left the owner, not the requested step.
                ConnectionManager.Instance.room.AddPacketNearby(new MovePacket(owner.entityId, owner.Position,
                    ConnectionManager.Instance.room.clock.Time), owner.Position);
            }
        }
    }
}
