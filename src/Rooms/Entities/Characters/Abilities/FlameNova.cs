/*
 * Supplies projectile settings for a ShootAbility that keeps the inherited Use. Each projectile
 * deals Damage * 0.2 + 20 and applies a Burned effect.
 */
using Resources.Models;

using BaseStat = Resources.Models.StatId;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class FlameNova : ShootAbility
    {
        public static int ID = 38;

        public FlameNova(Character newOwner) : base(10, 20, newOwner, ID)
        {
        }

        public override void LoadAugment(int id, int rank)
        {
            augments.Add(id);
        }

        public override ProjectileData GetProjectileData()
        {
            Damage damage = new Damage();
            // Min and max are equal, so the hit is fixed; a Damage stat of 100 gives 20 + 20 = 40.
            damage.min = (int)(owner.stats[(int)BaseStat.Damage].Value * .2f) + 20;
            damage.max = (int)(owner.stats[(int)BaseStat.Damage].Value * .2f) + 20;

            ProjectileData projectileData = new ProjectileData();
            projectileData.damage = damage;
            projectileData.lifetime = 400;
            projectileData.speed = 12.5f;
            projectileData.spriteOffset = 270;
            projectileData.statusEffects = new StatusEffectData[] { GetStatusEffect(0) };

            return projectileData;
        }

        public override void Dispose()
        {
        }

        private StatusEffectData GetStatusEffect(int index)
        {
            StatModifierData statModifierData = new StatModifierData((int)BaseStat.Health, -1);

            // Builds a Burned effect holding a flat -1 Health modifier that lasts 1000, with the
            // trailing flag set to true.
            StatusEffectData statusEffectData = new StatusEffectData(StatusEffectType.BURNED, "Burned", new StatModifierData[] { statModifierData }, 1000, true);

            return statusEffectData;
        }
    }
}
