/*
 * Fires one projectile toward the mouse, with damage that scales on Intelligence and a mana cost
 * and crit chance that grow over a run of quick casts. Use aims and shoots. GetProjectileData
 * builds the damage and, with RAPID_ADAPTION, the crit chance. Reset stamps lastCastTime, charges
 * mana at the current cost, then raises the stored cost and crit for the next cast. The nManaCost
 * and nCritChance getters return those stored values until enough client time has passed since
 * lastCastTime, then fall back to their resting values.
 */
using Humper.Base;
using Resources.Models;
using Worker.Rooms.Entities.Characters.Stats;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class ArcaneBolt : ShootAbility
    {
        public const int SURGE_OF_POWER = 0;
        public const int RAPID_ADAPTION = 1;

        public static int ID = 34;

        /// <summary>
        /// Set from owner.lastClientTime in Reset; both getters measure their windows from it.
        /// </summary>
        private long lastCastTime = 0;
        private int _manaCost;
        /// <summary>
        /// Once more than 4000 client-time units have passed since the last cast, the stored cost
        /// is reset: to 0 with SURGE_OF_POWER, otherwise to the base manaCost. Inside the window it
        /// returns whatever Reset last stored.
        /// </summary>
        private int nManaCost
        {
            get
            {
                if (owner.lastClientTime > lastCastTime + 4000L)
                {
                    if (augments.Contains(SURGE_OF_POWER))
                    {
                        _manaCost = 0;
                    }
                    else
                    {
                        _manaCost = abilityData.manaCost;
                    }
                }

                return _manaCost;
            }
        }
        private float _critChance;
        /// <summary>
        /// Crit chance drops to 0 once more than 2500 units have passed since the last cast.
        /// Otherwise it is capped at 0.5, and the cap is written back into the field. For example,
        /// twelve RAPID_ADAPTION casts in a row store 0.6, which is clamped to 0.5.
        /// </summary>
        private float nCritChance
        {
            get
            {
                if (owner.lastClientTime > lastCastTime + 2500L)
                {
                    _critChance = 0f;
                }
                else if (_critChance > 0.5f)
                {
                    _critChance = 0.5f;
                }

                return _critChance;
            }
        }

        public ArcaneBolt(Character newOwner) : base(2, 20f, newOwner, ID) { }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            // The aim angle in radians from the owner to the mouse comes from Atan2 of this
            // offset.
            Vector2 diff = new Vector2(mouseInput.X - owner.Position.X, mouseInput.Y - owner.Position.Y);
            float angle = (float)System.Math.Atan2(diff.Y, diff.X);
            ProjectileData projectileData = GetProjectileData();

            owner.Shoot(angle, 2, 20f, projectileData, owner.Position, clientTime);
        }

        public override void LoadAugment(int id, int rank)
        {
            augments.Add(id);
        }

        public override ProjectileData GetProjectileData()
        {
            ProjectileData projectileData = new ProjectileData();

            Damage damage = new Damage();

            if (augments.Contains(SURGE_OF_POWER))
            {
                // Each product is truncated to an int before the flat bonus is added. At
                // Intelligence 100 this gives 120 + 55 = 175 with the augment, and 110 + 50 = 160
                // without it.
                damage.min = (int)(owner.stats[(int)StatId.Intelligence].Value * 1.2f) + 55;
                damage.max = (int)(owner.stats[(int)StatId.Intelligence].Value * 1.2f) + 55;
            }
            else
            {
                damage.min = (int)(owner.stats[(int)StatId.Intelligence].Value * 1.1f) + 50;
                damage.max = (int)(owner.stats[(int)StatId.Intelligence].Value * 1.1f) + 50;
            }

            projectileData.damage = damage;
            projectileData.lifetime = 560;
            projectileData.speed = 12.5f;
            projectileData.spriteOffset = 270;

            if (augments.Contains(RAPID_ADAPTION))
            {
                // Without RAPID_ADAPTION, critChance keeps the default from new ProjectileData().
                projectileData.critChance = nCritChance;
            }

            projectileData.statusEffects = new StatusEffectData[0];

            return projectileData;
        }

        public override int GetManaCost()
        {
            return nManaCost;
        }

        public override void Reset()
        {
            // The cooldown is cut by CooldownReduction as a percentage. For example, a cooldown of
            // 1000 with reduction 20 ends 800 units after lastClientTime.
            endTime = (long) (owner.lastClientTime + GetCooldown() - (GetCooldown() * (owner.stats[(int)StatId.CooldownReduction].Value / 100f)));
            // Mana is charged at the cost read now, before the ramp below, so the ramp only
            // affects the next cast.
            owner.stats[(int)StatId.MP].AddModifier(new StatModifier(-GetManaCost(), StatModifierType.Additive));
            lastCastTime = owner.lastClientTime;

            // A stored cost of 0 (a SURGE_OF_POWER cast at the start of a window) steps up to the
            // base cost. Any other cost grows by 50 per cast, giving 0, base, base+50, and so on
            // until the 4000-unit window lapses.
            if(_manaCost == 0)
            {
                _manaCost = abilityData.manaCost;
            }
            else
            {
                _manaCost += 50;
            }

            if (augments.Contains(RAPID_ADAPTION))
            {
                _critChance += 0.05f;
            }
        }

        public override void Dispose() { }
    }
}
