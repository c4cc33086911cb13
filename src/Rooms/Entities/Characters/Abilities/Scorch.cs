/*
 * Sweeps burning projectiles toward the cursor in repeated volleys. The first Use fires a volley
 * and queues nine PendingAbility entries, 333 apart, on the owner. Each call made while entries
 * remain fires again and removes the oldest, so the list empties after nine such calls. The
 * projectiles pierce, deal a small direct hit and apply a Burned effect. With BURN_WOUNDS loaded,
 * OnProjectileDestroyed raises a projectile's damage when its target is already burned.
 */
using Humper.Base;
using Resources.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Worker.Rooms.Entities.Enemies;
using Worker.Rooms.Entities.Projectiles;
using static Worker.Rooms.Entities.Characters.Stats.BaseStat;

using BaseStat = Resources.Models.StatId;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class Scorch : ShootAbility
    {
        public static int ID = 40;

        public const int IGNITE = 0;
        public const int BURN_WOUNDS = 1;

        /// <summary>
        /// Holds only the latest volley; Use overwrites it each time, and Dispose detaches the
        /// handler from these projectiles alone.
        /// </summary>
        CharacterProjectile[] projs;
        List<PendingAbility> pending;

        public Scorch(Character newOwner) : base(3, 20, newOwner, ID)
        {            
            projs = new CharacterProjectile[0];
            pending = new List<PendingAbility>();
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            Vector2 mouseDir = new Vector2(mouseInput.X - owner.Position.X, mouseInput.Y - owner.Position.Y);
            float angle = (float)Math.Atan2(mouseDir.Y, mouseDir.X);

            ProjectileData projectileData = GetProjectileData();
            // Each call recomputes the aim from the mouseInput it receives.
            projs = owner.Shoot(angle, 3, 20, projectileData, owner.Position, clientTime);

            if (augments.Contains(BURN_WOUNDS))
            {
                for (int i = 0; i < projs.Length; i++)
                {
                    projs[i].OnProjectileDestroyed += OnProjectileDestroyed;
                }
            }
           
            if (pending.Count == 0)
            {
                for (int i = 1; i < 10; i++)
                {
                    PendingAbility pendingAbility = new PendingAbility(this, clientTime + 333 * i);
                    owner.abilitiesToProcess.Add(pendingAbility);
                    pending.Add(pendingAbility);
                }
            }
            else
            {
                // After nine removals, pending is empty again and the next Use starts a new cast
                // with a new schedule.
                pending.RemoveAt(0);
            }
            
        }

        private void OnProjectileDestroyed(object sender, OnProjectileDestroyedEventArgs e)
        {
            CharacterProjectile proj = (CharacterProjectile)sender;            

            if (e.target != null)
            {
                // With a Damage stat of 100, a burned target sets this projectile's damage to 15,
                // three times the default direct hit of 5.
                if (e.target.HasStatusEffect(StatusEffectType.BURNED))
                {
                    proj.damage = (int)(owner.stats[(int)BaseStat.Damage].Value * .15f);
                }

            }

            proj.OnProjectileDestroyed -= OnProjectileDestroyed;

        }

        public override void LoadAugment(int id, int rank)
        {
            augments.Add(id);
        }

        public override ProjectileData GetProjectileData()
        {
            ProjectileData projectileData = new ProjectileData();

            Damage firstDmg = new Damage();
            // The direct hit is Damage * 0.05, truncated; a Damage stat of 100 gives 5, and any
            // stat below 20 gives 0.
            firstDmg.min = (int)(owner.stats[(int)BaseStat.Damage].Value * .05f);
            firstDmg.max = (int)(owner.stats[(int)BaseStat.Damage].Value * .05f);

            projectileData.piercing = true;
            projectileData.damage = firstDmg;
            projectileData.lifetime = 560;
            projectileData.speed = 20f / 1.6f;
            projectileData.spriteOffset = 270;

            // IGNITE gives a stronger, shorter burn: -(Damage * 0.25) for 5000 instead of -(Damage
            // * 0.15) for 8000. At a Damage stat of 100 that is -25 versus -15. It also zeroes
            // firstDmg's min and max.
            if (augments.Contains(IGNITE))
            {
                StatModifierData burnFirst = new StatModifierData((int)BaseStat.Health, 0 - (int)(owner.stats[(int)BaseStat.Damage].Value * .25f));                
                StatusEffectData burnFirstData = new StatusEffectData(StatusEffectType.BURNED, "Burned", new StatModifierData[] { burnFirst }, 5000, true);
                projectileData.statusEffects = new StatusEffectData[] { burnFirstData };

                firstDmg.min = 0;
                firstDmg.max = 0;
            }
            else
            {
                StatModifierData burnFirst = new StatModifierData((int)BaseStat.Health, 0 - (int)(owner.stats[(int)BaseStat.Damage].Value * .15f));
                StatusEffectData burnFirstData = new StatusEffectData(StatusEffectType.BURNED, "Burned", new StatModifierData[] { burnFirst }, 8000, true);
                projectileData.statusEffects = new StatusEffectData[] { burnFirstData };
            }

            return projectileData;
        }

        public override void Dispose()
        {
            // This runs whether or not BURN_WOUNDS is loaded; removing a handler that was never
            // added does nothing on a plain C# event.
            for (int i = 0; i < projs.Length; i++)
            {
                projs[i].OnProjectileDestroyed -= OnProjectileDestroyed;
            }
            projs = null;
        }
    }
}
