/*
 * Fires a heavy projectile toward the cursor after a wind-up, with an optional burn and an
 * optional area blast. The first Use queues a PendingAbility 1500 past clientTime and sets waited.
 * The call after that shoots and clears waited, so each cast takes two calls. With
 * EXPLOSIVE_IMPACT loaded, Use subscribes OnProjectileDestroyed to the fired projectiles, and the
 * handler damages enemies near the point where the projectile ended. Dispose detaches that handler
 * from the latest shot.
 */
using Humper;
using Humper.Base;
using Resources.Models;
using System;
using System.Linq;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Enemies;
using Worker.Rooms.Entities.Projectiles;

using BaseStat = Resources.Models.StatId;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class Pyroblast : ShootAbility
    {
        public static int ID = 37;

        public const int SEARING_BLASTS = 0;
        public const int EXPLOSIVE_IMPACT = 1;

        /// <summary>
        /// Copied into each ProjectileData's critDamage.
        /// </summary>
        float critDamage;
        bool waited;

        /// <summary>
        /// Holds the projectiles from the latest shot; every firing call replaces them, so Dispose
        /// reaches only these.
        /// </summary>
        CharacterProjectile[] projs;

        public Pyroblast(Character newOwner) : base(1, 0, newOwner, ID)
        {
            projs = new CharacterProjectile[0];
        }

        public override ProjectileData GetProjectileData()
        {
            ProjectileData projectileData = new ProjectileData();

            projectileData.spriteOffset = 270;
            projectileData.lifetime = 560;
            projectileData.speed = 20f / 1.6f;
            projectileData.damage = GetDamage();
            projectileData.critDamage = critDamage;

            if (augments.Contains(SEARING_BLASTS))
            {               

                // Burn strength follows the owner's Damage stat; 100 gives a flat Health modifier
                // of -80 lasting 5000.
                StatModifierData modifier = new StatModifierData((int)BaseStat.Health, 0 - (int)(owner.stats[(int)BaseStat.Damage].Value * .8f));
                StatusEffectData statusEffect = new StatusEffectData(StatusEffectType.BURNED, "Burned", new StatModifierData[] { modifier }, 5000, true);

                projectileData.statusEffects = new StatusEffectData[] { statusEffect };
            }
            else
            {
                projectileData.statusEffects = new StatusEffectData[0];
            }
            return projectileData;
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            if (!waited)
            {
                owner.abilitiesToProcess.Add(new PendingAbility(this, clientTime + 1500));
                waited = true;
            }
            else
            {
                Vector2 mouseDir = new Vector2(mouseInput.X - owner.Position.X, mouseInput.Y - owner.Position.Y);
                float angle = (float)Math.Atan2(mouseDir.Y, mouseDir.X);

                ProjectileData projectileData = GetProjectileData();
                projs = owner.Shoot(angle, 1, 0, projectileData, owner.Position, clientTime);

                if (augments.Contains(EXPLOSIVE_IMPACT))
                {
                    for (int i = 0; i < projs.Length; i++)
                    {
                        projs[i].OnProjectileDestroyed += OnProjectileDestroyed;
                    }
                }
                waited = false;
            }
        }

        public Damage GetDamage()
        {
            Damage damage = new Damage();
            // The direct hit is Damage * 2.5 + 30; for example, 100 gives 280 for both min and
            // max.
            int dmg = (int)(owner.stats[(int)BaseStat.Damage].Value * 2.5f) + 30;
            damage.min = dmg;
            damage.max = dmg;

            return damage;

        }

        private void OnProjectileDestroyed(object sender, OnProjectileDestroyedEventArgs e)
        {
            CharacterProjectile proj = (CharacterProjectile)sender;
            if (e.target != null)
            {
                // The blast centre is the projectile's position at the event's clientTime.
                Vector2 projPos = proj.GetPositionAt(e.clientTime);
                // An 8-by-8 square query narrows the search, then the distance test keeps enemies
                // within 3 units of the centre.
                foreach (IBox found in ConnectionManager.Instance.room.world.Find(projPos.X - 4, projPos.Y - 4, 8, 8, (CollisionTag)CollisionTags.Enemy))
                {
                    Enemy enemy = (Enemy)found.Data;
                    Vector2 enemyPos = enemy.FindNearestPosition(e.clientTime);
                    // The struck target is skipped, so the blast applies proj.damage only to the
                    // enemies around it.
                    if (Vector2.Distance(enemyPos, projPos) < 3 && !(enemy.entityId == e.target.entityId))
                    {
                        enemy.Hit(proj.damage, owner, e.clientTime);
                        // Each splash hit is applied on the server, then sent to clients near the
                        // projectile as a HitPacket with the same damage.
                        ConnectionManager.Instance.room.AddPacketNearby(new HitPacket(enemy.entityId, -1, proj.damage), proj.Position);
                    }
                }
            }
            else
            {
                // When e.target is null, no enemy is excluded; the radius and damage are the same.
                Vector2 projPos = proj.GetPositionAt(e.clientTime);
                foreach (IBox found in ConnectionManager.Instance.room.world.Find(projPos.X - 4, projPos.Y - 4, 8, 8, (CollisionTag)CollisionTags.Enemy))
                {
                    Enemy enemy = (Enemy)found.Data;
                    Vector2 enemyPos = enemy.FindNearestPosition(e.clientTime);
                    if (Vector2.Distance(enemyPos, projPos) < 3)
                    {
                        enemy.Hit(proj.damage, owner, e.clientTime);
                        ConnectionManager.Instance.room.AddPacketNearby(new HitPacket(enemy.entityId, -1, proj.damage), proj.Position);
                    }
                }
            }

            proj.OnProjectileDestroyed -= OnProjectileDestroyed;
        }

        public override void LoadAugment(int id, int rank)
        {
            switch (id)
            {
                case EXPLOSIVE_IMPACT:
                    critDamage = 0;
                    break;
                default:
                    break;
            }

            augments.Add(id);
        }

        public override void Dispose()
        {
            // Unsubscribes only under the same condition that Use subscribed under.
            if (augments.Contains(EXPLOSIVE_IMPACT))
            {
                for (int i = 0; i < projs.Length; i++)
                {
                    projs[i].OnProjectileDestroyed -= OnProjectileDestroyed;
                }
            }
            projs = null;
        }
    }
}
