/*
 * Builds the piercing projectile and its damage for an ability constructed with 6 and 60f. No Use
 * is defined here, so firing comes from the base class. Augments are tested in the order 0, 1, 2,
 * and only the first one present changes the projectile and damage. All variants except augment 1
 * apply a half-Speed slow of differing length.
 */
using Humper.Base;
using Resources.Models;
using Worker.Rooms.Entities.Characters.Stats;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class ShieldQuake : ShootAbility
    {
        public static int ID = 20;

        public ShieldQuake(Character newOwner) : base(6, 60f, newOwner, ID) { }

        public override ProjectileData GetProjectileData()
        {
            ProjectileData projectileData = new ProjectileData();

            projectileData.spriteOffset = 90;
            projectileData.lifetime = 240;
            projectileData.speed = 12.5f;
            projectileData.piercing = true;
            projectileData.damage = GetDamage();

            // This slow modifier is shared by every branch that applies a slow.
            StatModifierData slowing = new StatModifierData((int)StatId.Speed, -0.5f, StatModifierType.Multiplicative);

            // Augment 0 shortens the slow to 1000 units and adds Exposed, which lowers Defense by
            // 6% for 4000 units.
            if (augments.Contains(0))
            {
                StatModifierData defenseReduction = new StatModifierData((int)StatId.Defense, -0.06f, StatModifierType.Multiplicative);
                StatusEffectData slowEffect = new StatusEffectData(StatusEffectType.Slowing, "Slowed", new StatModifierData[] { slowing }, 1000L);
                StatusEffectData maelstromEffect = new StatusEffectData(StatusEffectType.Debuff, "Exposed", new StatModifierData[] { defenseReduction }, 4000L);

                projectileData.statusEffects = new StatusEffectData[] { slowEffect, maelstromEffect };
            }
            else if (augments.Contains(1))
            {
                // The augment 1 branch sets no statusEffects, so the projectile keeps whatever new
                // ProjectileData() holds.
                projectileData.critChance = -0.4f; 
                projectileData.critDamage = 0.6f;
            }
            else if (augments.Contains(2))
            {
                // Augment 2 extends lifetime from 240 to 360 and slows for 3000 units.
                projectileData.lifetime = 360;

                StatusEffectData slowEffect = new StatusEffectData(StatusEffectType.Slowing, "Slowed", new StatModifierData[] { slowing }, 3000L);

                projectileData.statusEffects = new StatusEffectData[] { slowEffect };
            }
            else
            {
                StatusEffectData slowEffect = new StatusEffectData(StatusEffectType.Slowing, "Slowed", new StatModifierData[] { slowing }, 2000L);

                projectileData.statusEffects = new StatusEffectData[] { slowEffect };
            }

            return projectileData;
        }

        public Damage GetDamage()
        {
            Damage damage = new Damage();

            // For example, stats[2] of 50 and stats[10] of 40 give 30 + 24 = 54. The same stats
            // give 25 + 12 = 37 with augment 0, and 25 + 16 = 41 with augment 2.
            int value = (int)((owner.stats[2].Value * 0.6f) + (owner.stats[10].Value * 0.6f));

            // Augment 1 keeps the default formula, since no branch here checks for it.
            if (augments.Contains(0))
            {
                value = (int)((owner.stats[2].Value * 0.5f) + (owner.stats[10].Value * 0.3f));                
            }
            else if(augments.Contains(2))
            {
                value = (int)((owner.stats[2].Value * 0.5f) + (owner.stats[10].Value * 0.4f));
            }

            damage.min = value;
            damage.max = value;

            return damage;
        }

        public override void LoadAugment(int id, int rank)
        {
            augments.Add(id);
        }

        public override void Dispose() { }
    }
}
