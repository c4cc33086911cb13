/*
 * Behavior step that aims a spread of projectiles at the target character from the owner's
 * position plus an offset. It registers them in the room and broadcasts the shot and projectile
 * ids to nearby clients, repeating on a cooldown.
 */
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;

using Humper.Base;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Logic
{
    public class ShootAtPlayer : EnemyLogic
    {
        private long currentCooldown;
        private long cooldown;
        private long cooldownOffset;

        private int index;
        private int number;
        private float space;
        private Vector2 posOffset;

        public ShootAtPlayer(int newIndex, int newNumber, float newSpace, int newCooldown, int newCooldownOffset = 0, Vector2 newPosOffset = default, Enemy owner = null) : base(owner)
        {
            // The first volley waits cooldown plus offset from construction, without stat 5
            // scaling.
            currentCooldown            = ConnectionManager.Instance.room.clock.Time + newCooldown + newCooldownOffset;
            cooldown                   = newCooldown;
            cooldownOffset             = newCooldownOffset;

            index      = newIndex;
            number     = newNumber;
            space      = newSpace;
            posOffset  = newPosOffset;
        }

        public override void Behave(Character target)
        {
            // Stat 5 must be positive to fire, which also keeps the later division from dividing
            // by zero.
            if (ConnectionManager.Instance.room.clock.Time >= currentCooldown && owner.stats[5].Value > 0)
            {
                Vector2 startPos = owner.Position + posOffset;

                // The aim is taken from startPos, so posOffset moves the origin of the aim line as
                // well as the spawn point.
                float angle = Vector2.GetAngleBetween(startPos, target.Position);

                int[] ids = ConnectionManager.Instance.room.AddEnemyProjectile(Maths.ToRadians(angle), number, space, owner.enemyData.projectiles[index], startPos, owner);

                ConnectionManager.Instance.room.AddPacketNearby(new EnemyShootPacket(owner.entityId, Maths.ToRadians(angle), ConnectionManager.Instance.room.clock.Time, startPos, index, ids, space), startPos);

                // Only cooldownOffset is divided by stat 5 as a percentage: cooldown 600, offset
                // 300 and stat 5 at 150 give 600 + 200 = 800 ms.
                currentCooldown = ConnectionManager.Instance.room.clock.Time + (int)(cooldown + (cooldownOffset / (owner.stats[5].Value / 100f)));
            }
        }
    }
}
