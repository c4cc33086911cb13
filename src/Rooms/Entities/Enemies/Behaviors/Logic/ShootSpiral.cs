/*
 * Behavior step that fires an evenly spaced ring of numShots projectiles and turns the ring's
 * starting angle by increment degrees after each volley, tracing a spiral. The whole cooldown
 * shrinks as stat 5 grows.
 */
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;

using Humper.Base;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Logic
{
    public class ShootSpiral : EnemyLogic
    {
        private int numShots;
        private int increment;
        private int shotIndex;

        private int currentSpiral;

        private long cooldown;
        private long currentCooldown;

        public ShootSpiral(int newNumShots, int newIncrement, int newShotIndex, int newCooldown, Enemy newOwner) : base (newOwner)
        {
            numShots        = newNumShots;
            increment       = newIncrement;
            shotIndex       = newShotIndex;
            cooldown        = newCooldown;
            currentCooldown = ConnectionManager.Instance.room.clock.Time + cooldown;
            currentSpiral   = 0;
        }

        public override void Behave(Character target)
        {
            if (ConnectionManager.Instance.room.clock.Time >= currentCooldown && owner.stats[5].Value > 0)
            {
                // The ring divides 360 evenly: 3 shots sit 120 apart, so volleys start at
                // 0/120/240, then at 10/130/250 with increment 10.
                float space = 360f / numShots;

                Vector2 startPos = owner.Position;

                int[] ids = ConnectionManager.Instance.room.AddEnemyProjectile(Maths.ToRadians(currentSpiral), numShots, space, owner.enemyData.projectiles[shotIndex], startPos, owner);

                ConnectionManager.Instance.room.AddPacketNearby(new EnemyShootPacket(owner.entityId, Maths.ToRadians(currentSpiral), ConnectionManager.Instance.room.clock.Time, startPos, shotIndex, ids, space), startPos);

                // The whole cooldown scales here: 400 with stat 5 at 200 becomes 200 ms. The
                // positive stat 5 check keeps the divisor non-zero.
                currentCooldown = ConnectionManager.Instance.room.clock.Time + (int)(cooldown / (owner.stats[5].Value / 100f));

                // currentSpiral only grows and is never wrapped to 360.
                currentSpiral += increment;
            }
        }
    }
}
