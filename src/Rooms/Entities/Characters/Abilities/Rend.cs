/*
 * Fires a bleeding strike toward the mouse. Use aims and passes the inherited num and space to
 * owner.Shoot. GetProjectileData always applies a bleed. Augment 1 lengthens the bleed and adds a
 * slow, and augment 0 sets the crit damage used on every shot. Damage is the weapon's minimum
 * projectile damage plus 60% of stats[2].
 */
using Humper.Base;
using Resources.Models;
using Worker.Rooms.Entities.Characters.Stats;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class Rend : ShootAbility
    {
        public static int ID = 18;

        /// <summary>
        /// Stays 0 unless augment 0 is loaded, which sets it to 0.5; it is assigned to every
        /// projectile.
        /// </summary>
        private float critValue;

        public Rend(Character newOwner) : base(1, 0f, newOwner, ID) { }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            Vector2 diff = new Vector2(mouseInput.X - owner.Position.X, mouseInput.Y - owner.Position.Y);
            float angle = (float)System.Math.Atan2(diff.Y, diff.X);
            ProjectileData projectileData = GetProjectileData();

            // num and space are inherited from ShootAbility and are not set in this class.
            owner.Shoot(angle, num, space, projectileData, owner.Position, clientTime);
        }

        public override ProjectileData GetProjectileData()
        {
            ProjectileData projectileData = new ProjectileData();

            projectileData.spriteOffset = 90;
            projectileData.lifetime = 400;
            projectileData.speed = 12.5f;
            projectileData.damage = GetDamage();
            projectileData.critDamage = critValue;

            // Augment 1 gives an 8000-unit bleed plus a 4000-unit slow at half Speed; otherwise
            // the bleed lasts 6000 units with no slow.
            if (augments.Contains(1))
            {
                StatModifierData bleeding = new StatModifierData((int)StatId.Health, -GetBleedDamage(), StatModifierType.Additive);
                StatModifierData slowing = new StatModifierData((int)StatId.Speed, -0.5f, StatModifierType.Multiplicative);
                StatusEffectData slowEffect = new StatusEffectData(StatusEffectType.Slowing, "Slowed", new StatModifierData[] { slowing }, 4000L);
                StatusEffectData enhancedBleedEffect = new StatusEffectData(StatusEffectType.DamageOverTime, "Bleeding", new StatModifierData[] { bleeding }, 8000L, true);

                projectileData.statusEffects = new StatusEffectData[] { slowEffect, enhancedBleedEffect };
            }
            else
            {
                StatModifierData bleeding = new StatModifierData((int)StatId.Health, -GetBleedDamage(), StatModifierType.Additive);
                StatusEffectData bleedEffect = new StatusEffectData(StatusEffectType.DamageOverTime, "Bleeding", new StatModifierData[] { bleeding }, 6000L, true);
                projectileData.statusEffects = new StatusEffectData[] { bleedEffect };
            }

            return projectileData;
        }

        public Damage GetDamage()
        {
            Damage damage = new Damage();
            int itemDamage = 0;

            // With an empty slot 0, only the stat term contributes to damage.
            if (!owner.inventory.items[0].IsEmpty())
            {
                itemDamage = owner.inventory.items[0].itemData.projectiles[0].damage.min;
            }

            // For example, item minimum 30 and stats[2] of 50 give 30 + 30 = 60, used for both min
            // and max.
            int value = (int)(itemDamage + owner.stats[2].Value * 0.6f);

            damage.min = value;
            damage.max = value;

            return damage;
        }

        public int GetBleedDamage()
        {
            // With stats[2] at 50, the bleed value is (int)35 + 55 = 90 per application.
            return (int)(owner.stats[2].Value * 0.7f) + 55;
        }

        public override void LoadAugment(int id, int rank)
        {
            switch (id)
            {
                case 0:
                    critValue = 0.5f;
                    break;
            }

            augments.Add(id);
        }

        public override void Dispose() { }
    }
}
