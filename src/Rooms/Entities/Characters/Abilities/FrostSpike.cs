/*
 * Fires ice projectiles toward the cursor whose damage rises if they end on a slowed enemy. Use
 * builds ProjectileData from the loaded augments, shoots from the owner and keeps the returned
 * projectiles in projs. Unless PERMAFROST is loaded, it subscribes OnProjectileDestroyed to each
 * projectile. The handler compares the target's current MovementSpeed with its base value; when it
 * is lower, it replaces the projectile's damage with a larger, augment-specific figure and then
 * unsubscribes itself. Dispose detaches the handler from whatever projs still holds.
 */
using Humper.Base;
using Resources.Models;
using System;
using System.Linq;
using Worker.Rooms.Entities.Enemies;
using Worker.Rooms.Entities.Projectiles;
using static Worker.Rooms.Entities.Characters.Stats.BaseStat;

using BaseStat = Resources.Models.StatId;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class FrostSpike : ShootAbility
    {
        public static int ID = 28;

        public const int CRYO_BLAST = 0;
        public const int PERMAFROST = 1;
        public const int MEGA_SPIKE = 2;

        /// <summary>
        /// Holds only the latest volley; each Use overwrites it, so Dispose reaches no earlier
        /// projectiles.
        /// </summary>
        CharacterProjectile[] projs;

        public FrostSpike(Character newOwner) : base(1, 0, newOwner, ID)
        {
            projs = new CharacterProjectile[0];
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            Vector2 mouseDir = new Vector2(mouseInput.X - owner.Position.X, mouseInput.Y - owner.Position.Y);
            float angle = (float)Math.Atan2(mouseDir.Y, mouseDir.X);

            ProjectileData projectileData = GetProjectileData();

            projs = owner.Shoot(angle, 2, 20, projectileData, owner.Position, clientTime);

            // PERMAFROST gives up the bonus on slowed targets in exchange for a Slow effect
            // carried by the projectile itself.
            if (!augments.Contains(PERMAFROST))
            {
                for (int i = 0; i < projs.Length; i++)
                {
                    projs[i].OnProjectileDestroyed += OnProjectileDestroyed;
                }
            }
        }

        public override void LoadAugment(int id, int rank)
        {
            augments.Add(id);
        }

        public override ProjectileData GetProjectileData()
        {
            ProjectileData projectileData = new ProjectileData();

            Damage firstDmg = new Damage();

            // With a Damage stat of 100, damage is 185 for CRYO_BLAST, 265 for MEGA_SPIKE and 200
            // otherwise. CRYO_BLAST is checked first if both are loaded.
            if (augments.Contains(CRYO_BLAST))
            {
                firstDmg.min = (int)(owner.stats[(int)BaseStat.Damage].Value * 1.25f) + 60;
                firstDmg.max = (int)(owner.stats[(int)BaseStat.Damage].Value * 1.25f) + 60;
            }
            else if (augments.Contains(MEGA_SPIKE))
            {
                firstDmg.min = (int)(owner.stats[(int)BaseStat.Damage].Value * 2.00f) + 65;
                firstDmg.max = (int)(owner.stats[(int)BaseStat.Damage].Value * 2.00f) + 65;
            }
            else
            {
                firstDmg.min = (int)(owner.stats[(int)BaseStat.Damage].Value * 1.4f) + 60;
                firstDmg.max = (int)(owner.stats[(int)BaseStat.Damage].Value * 1.4f) + 60;
            }
            projectileData.damage = firstDmg;
            projectileData.lifetime = 560;
            projectileData.speed = 20f / 1.6f;
            projectileData.spriteOffset = 270;

            if (augments.Contains(MEGA_SPIKE))
            {
                // MEGA_SPIKE sets critChance to -999 rather than leaving it at its default.
                projectileData.critChance = -999;
            }

            if (augments.Contains(PERMAFROST))
            {
                StatModifierData modifiersFirst = new StatModifierData((int)BaseStat.MovementSpeed, -.2f, StatModifierType.Multiply);
                StatusEffectData statusEffectDataFirst = new StatusEffectData(StatusEffectType.SLOW, "Slowed", new StatModifierData[] { modifiersFirst }, 4000);
                StatusEffectData[] statusEffects = new StatusEffectData[] { statusEffectDataFirst };
                projectileData.statusEffects = statusEffects;
            }
            else
            {
                projectileData.statusEffects = new StatusEffectData[0];
            }            

            return projectileData;
        }

        private void OnProjectileDestroyed(object sender, OnProjectileDestroyedEventArgs e)
        {
            CharacterProjectile proj = (CharacterProjectile)sender;

            if (e.target != null)
            {
                // Slowed means the current MovementSpeed is below the base value of a
                // Stats.BaseStat. With a Damage stat of 100, the new damage is 225 for CRYO_BLAST,
                // 340 for MEGA_SPIKE and 250 otherwise.
                if (e.target.stats[(int)BaseStat.MovementSpeed].Value < ((Stats.BaseStat)e.target.stats[(int)BaseStat.MovementSpeed]).BaseValue)
                {
                    if (augments.Contains(CRYO_BLAST))
                    {
                        // Only CRYO_BLAST also sets a crit chance of 0.5 on this projectile's
                        // data.
                        proj.projectileData.critChance = 0.5f;
                        proj.damage = (int)(owner.stats[(int)BaseStat.Damage].Value * 1.35f) + 90;
                    }
                    else if (augments.Contains(MEGA_SPIKE))
                    {
                        proj.damage = (int)(owner.stats[(int)BaseStat.Damage].Value * 2.3f) + 110;
                    }
                    else
                    {
                        proj.damage = (int)(owner.stats[(int)BaseStat.Damage].Value * 1.5f) + 100;
                    }
                    
                }
            }

            // Detaching here stops the handler from running again for this projectile.
            proj.OnProjectileDestroyed -= OnProjectileDestroyed;
        }

        public override void Dispose()
        {
            // Removing a handler that was never added, as happens under PERMAFROST, does nothing
            // on a plain C# event.
            for (int i = 0; i < projs.Length; i++)
            {
                projs[i].OnProjectileDestroyed -= OnProjectileDestroyed;
            }
            projs = null;
        }
    }
}
