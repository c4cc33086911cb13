/*
 * A projectile fired by a player character: it takes the next id from its owner's counter, rolls
 * its damage from that id, and is checked against an enemy when a hit is reported. OnHit verifies
 * the hit by distance, raises OnProjectileDestroyed and applies the hit; Dispose removes it from
 * the owner's projectiles by projectileId.
 */
using System;

using Resources.Models;

using Humper.Base;

using Worker.Rooms.Entities.Characters;
using Worker.Rooms.Entities.Enemies;

namespace Worker.Rooms.Entities.Projectiles
{
    public class CharacterProjectile : Projectile
    {
        public readonly int projectileId;
        
        public event EventHandler<OnProjectileDestroyedEventArgs> OnProjectileDestroyed;

        public CharacterProjectile(ProjectileData newProjectileData, Vector2 newStartPos, float newRadian, Character newOwner) : base(newProjectileData, newStartPos, newRadian, newOwner)
        {
            // The post-increment advances the owner's projId, so successive projectiles of one
            // character get distinct ids.
            projectileId = newOwner.projId++;

            Random r = new Random(projectileId);

            // This writes into the ProjectileData object passed in, so the corrected bounds of
            // 1..1 stay on it.
            if (projectileData.damage.min < 0 || projectileData.damage.max < 0)
            {
                projectileData.damage.min = 1;
                projectileData.damage.max = 1;
            }

            // Next's upper bound is exclusive, so damage ranges over min..max inclusive; seeding
            // with projectileId makes the roll repeatable per id.
            damage = r.Next(projectileData.damage.min, projectileData.damage.max + 1);
        }

        public override void Tick()
        {
            if (ConnectionManager.Instance.room.clock.Time > startTime + projectileData.lifetime + 10000)
            {
                Dispose();
            }
        }

        public void OnHit(int enemyId, long clientTime, long enemyServerTime)
        {
            if (ConnectionManager.Instance.room.enemies.ContainsKey(enemyId))
            {
                Enemy enemy = ConnectionManager.Instance.room.enemies[enemyId];

                // The projectile is placed at the owner's lastClientTime, not at the clientTime
                // argument, and compared with the enemy at enemyServerTime; within 2 units counts
                // as a hit.
                Vector2 characterPos = GetPositionAt(((Character)owner).lastClientTime);

                Vector2 enemyPos = enemy.FindNearestPosition(enemyServerTime);

                if (Vector2.Distance(characterPos, enemyPos) < 2f)
                {
                    // The event is raised before enemy.Hit runs.
                    OnProjectileDestroyed?.Invoke(this,
                        new OnProjectileDestroyedEventArgs(owner, enemy, ((Character) owner).lastClientTime));

                    enemy.Hit(this, ((Character)owner).lastClientTime);
                }
                else
                {
                    Console.WriteLine("Disposing projectile " + projectileId + " , did not hit anything ");
                }

                // Non-piercing projectiles are disposed whether or not the distance check passed,
                // but only when the enemy id was found.
                if (!projectileData.piercing) Dispose();
            }
        }

        public void Invoke()
        {
            // Raises the destroyed event with a null target, for destruction without a hit.
            OnProjectileDestroyed?.Invoke(this, new OnProjectileDestroyedEventArgs(owner, null, ((Character)owner).lastClientTime));
        }

        public override void Dispose()
        {
            ((Character)owner).projectiles.Remove(projectileId);
        }
    }

    public class OnProjectileDestroyedEventArgs : EventArgs
    {
        public readonly LivingEntity owner;

        public readonly LivingEntity target;

        public readonly long clientTime;

        public OnProjectileDestroyedEventArgs(LivingEntity newOwner, LivingEntity newTarget, long newClientTime)
        {
            owner      = newOwner;
            target     = newTarget;
            clientTime = newClientTime;
        }
    }
}
