/*
 * Behavior step that fires a fan of projectiles at a fixed angle from the owner's position plus an
 * offset. It registers them with the room and broadcasts the shot with their ids, repeating on a
 * cooldown partly scaled by stat 5.
 */
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;

using Humper.Base;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Logic
{
    public class Shoot : EnemyLogic
    {
        private long currentCooldown;
        private long cooldown;
        private long cooldownOffset;

        private int index;
        private int number;
        private float angle;
        private float space;
        private Vector2 posOffset;

        public Shoot(int newIndex, float newAngle = 0, int count = 1, float shootAngle = 0, int fixedAngle = 0, int newCooldownOffset = 0, Vector2 startOffset = default, Enemy owner = null) : base(owner)
        {
            // The fixedAngle argument is stored as the cooldown; the first shot waits cooldown
            // plus offset, with no stat 5 scaling.
            currentCooldown            = ConnectionManager.Instance.room.clock.Time + fixedAngle + newCooldownOffset;
            cooldown                   = fixedAngle;
            cooldownOffset             = newCooldownOffset;

            index      = newIndex;
            number     = count;
            angle      = newAngle;
            space      = shootAngle;
            posOffset  = startOffset;
        }

        public override void Behave(Character target)
        {
            // Because stat 5 must be above 0, the divisor in the cooldown formula below is never
            // zero.
            if (ConnectionManager.Instance.room.clock.Time >= currentCooldown && owner.stats[5].Value > 0)
            {
                Vector2 startPos = owner.Position + posOffset;

                // angle is in degrees and is converted to radians here, while space is passed
                // through as given.
                int[] ids = ConnectionManager.Instance.room.AddEnemyProjectile(Maths.ToRadians(angle), number, space, owner.enemyData.projectiles[index], startPos, owner);

                ConnectionManager.Instance.room.AddPacketNearby(new EnemyShootPacket(owner.entityId, Maths.ToRadians(angle), ConnectionManager.Instance.room.clock.Time, startPos, index, ids, space), startPos);

                // Only the offset scales: cooldown 2400, offset 200 and stat 5 at 200 give 2400 +
                // 100 = 2500 ms.
                currentCooldown = ConnectionManager.Instance.room.clock.Time + (int)(cooldown + (cooldownOffset / (owner.stats[5].Value / 100f)));
            }
        }
    }
}
