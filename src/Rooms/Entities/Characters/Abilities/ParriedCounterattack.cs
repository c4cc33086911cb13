/*
 * Runs a parry stance that ends in a counter shot. The first Use subscribes OnHit, queues a
 * PendingAbility 3000 units later and sets state to 1. While parrying, each enemy projectile that
 * hits the owner loses its damage and status effects. A second Use fires one projectile toward the
 * mouse and ends the stance. Without augments 0 or 1, the third parry triggers that second Use
 * early. Augments 0 and 1 instead end the stance after three parries without firing, granting
 * health or defense per parry. Dispose unsubscribes if the stance is still active.
 */
using Humper.Base;
using Resources.Models;
using System.Collections.Generic;
using Worker.Rooms.Entities.Characters.Stats;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class ParriedCounterattack : ShootAbility
    {
        public static int ID = 22;

        /// <summary>
        /// The base for GetCooldown in place of abilityData.cooldown; augment 1 lowers it to 17500.
        /// </summary>
        private int nCooldown = 21000;
        private int projectilesParried = 0;
        private PendingAbility pending;
        /// <summary>
        /// 0 is idle and 1 is parrying; it decides whether Use starts the stance or fires.
        /// </summary>
        private int state = 0;

        public ParriedCounterattack(Character newOwner) : base(1, 0f, newOwner, ID) { }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            if (state == 0)
            {
                pending = new PendingAbility(this, clientTime + 3000L);
                owner.abilitiesToProcess.Add(pending);
                owner.OnHit += OnHit;
                state = 1;
            }
            else
            {
                // When fired from OnHit, the aim comes from owner.lastInput rather than fresh
                // mouse input.
                Vector2 diff = new Vector2(mouseInput.X - owner.Position.X, mouseInput.Y - owner.Position.Y);
                float angle = (float)System.Math.Atan2(diff.Y, diff.X);

                ProjectileData projectileData = GetProjectileData();

                owner.Shoot(angle, 1, 0, projectileData, owner.Position, clientTime);
                owner.OnHit -= OnHit;
                projectilesParried = 0;
                state = 0;
            }
        }

        private void OnHit(object sender, OnProjectileDestroyedEventArgs e)
        {
            ((EnemyProjectile)sender).damage = 0;
            ((EnemyProjectile)sender).projectileData.statusEffects = new StatusEffectData[0];

            projectilesParried++;

            if (augments.Contains(0))
            {
                // Each parry with augment 0 adds 70 Health.
                owner.stats[(int)StatId.Health].AddModifier(new StatModifier(70f, StatModifierType.Additive));

                // The third parry ends the stance with no counter shot: it unsubscribes, resets
                // the counters and drops the queued pending.
                if (projectilesParried == 3)
                {
                    owner.OnHit -= OnHit;
                    projectilesParried = 0;
                    state = 0;
                    owner.abilitiesToProcess.Remove(pending);
                }
            }
            else if (augments.Contains(1))
            {
                StatModifierData armored = new StatModifierData((int)StatId.Defense, 0.06f, StatModifierType.Multiplicative);

                // Each parry with augment 1 applies a 6% multiplicative Defense Armored effect
                // that lasts 2500 units on the room clock.
                owner.AddStatusEffect(StatusEffectType.Armored, "Armored", new StatModifierData[] { armored }, false, ConnectionManager.Instance.room.clock.Time + 2500L);

                if (projectilesParried == 3)
                {
                    owner.OnHit -= OnHit;
                    projectilesParried = 0;
                    state = 0;
                    owner.abilitiesToProcess.Remove(pending);
                }
            }
            else if (projectilesParried == 3)
            {
                owner.abilitiesToProcess.Remove(pending);
                Use(owner.lastInput.Item1, owner.lastInput.Item2, owner.lastClientTime);
            }
        }

        public override ProjectileData GetProjectileData()
        {
            ProjectileData projectileData = new ProjectileData();

            projectileData.spriteOffset = 90;
            projectileData.lifetime = 400;
            projectileData.speed = 12.5f;
            projectileData.damage = GetDamage();
            projectileData.critChance = 0.2f;

            if (augments.Contains(2))
            {
                // With augment 2, the shot pierces and applies a bleed that lowers Health by
                // GetBleedDamage for 4000 units.
                StatModifierData bleeding = new StatModifierData((int)StatId.Health, -GetBleedDamage(), StatModifierType.Additive);
                StatusEffectData parriedBleedEffect = new StatusEffectData(StatusEffectType.DamageOverTime, "Bleeding", new StatModifierData[] { bleeding }, 4000L, true);

                projectileData.statusEffects = new StatusEffectData[] { parriedBleedEffect };
                projectileData.piercing = true;
            }

            return projectileData;
        }

        public Damage GetDamage()
        {
            Damage damage = new Damage();
            int itemDamage = 0;

            if (!owner.inventory.items[0].IsEmpty())
            {
                // The first projectile's minimum damage from the item in inventory slot 0 is
                // added; with an empty slot this stays 0.
                itemDamage = owner.inventory.items[0].itemData.projectiles[0].damage.min;
            }

            // For example, item damage 30 and stats[2] of 50 give 30 + 30 = 60 for both min and
            // max.
            int value = (int)(itemDamage + owner.stats[2].Value * 0.6f);            

            damage.min = value;
            damage.max = value;

            return damage;
        }

        public int GetBleedDamage()
        {
            // With stats[2] at 50, the bleed value is 35 + 55 = 90.
            return (int)(owner.stats[2].Value * 0.7f) + 55;
        }

        public override void LoadAugment(int id, int rank)
        {
            if (id == 1)
            {
                nCooldown = 17500;
            }

            augments.Add(id);
        }

        public override int GetCooldown()
        {
            // For example, 21000 with reduction 20 gives 16800, or 14000 from the augmented 17500.
            return (int)(nCooldown - (nCooldown * (owner.stats[(int)StatId.CooldownReduction].Value / 100f)));
        }

        public override void Dispose() {

            if (state == 1)
            {
                owner.OnHit -= OnHit;
            }
        }
    }
}
