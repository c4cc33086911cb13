/*
 * Fires ice projectiles toward the cursor that daze their targets, optionally after a delay. Use
 * either schedules itself through the owner's abilitiesToProcess or shoots. waitTime, set to 666
 * only by the BURST_OF_FROST augment, decides whether the first call waits, and waited records
 * that a delayed shot is outstanding. GetProjectileData and GetDamage read the augments to set
 * lifetime, damage and the strength of the Dazed effect.
 */
using Resources.Models;
using System;
using System.Linq;
using static Worker.Rooms.Entities.Characters.Stats.BaseStat;

using BaseStat = Resources.Models.StatId;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class IceBlast : ShootAbility
    {
        public static int ID = 29;

        public const int BURST_OF_FROST = 0;
        public const int GUST_OF_THE_STORM = 1;

        /// <summary>
        /// Stays zero unless BURST_OF_FROST is loaded; in that case Use defers the shot to 666 past
        /// clientTime.
        /// </summary>
        int waitTime;
        bool waited;

        public IceBlast(Character newOwner) : base(3, 20, newOwner, ID)
        {
        }

        public override ProjectileData GetProjectileData()
        {
            ProjectileData projectileData = new ProjectileData();
            projectileData.spriteOffset = 270;
            projectileData.lifetime = 560;
            projectileData.speed = 20f / 1.6f;
            projectileData.damage = GetDamage();


            if (augments.Contains(BURST_OF_FROST))
            {
                // BURST_OF_FROST doubles the lifetime to 1120.
                projectileData.lifetime = 560 * 2;
            }

            if (augments.Contains(GUST_OF_THE_STORM))
            {
                // GUST_OF_THE_STORM weakens the Slow modifier to -0.1 while GetDamage raises its
                // damage; both branches last 3000.
                StatModifierData projModifiersFirst = new StatModifierData((int)BaseStat.Slow, -.1f, StatModifierType.Multiply);
                StatusEffectData projStatusEffectDataFirst = new StatusEffectData(StatusEffectType.DAZED, "Dazed", new StatModifierData[] { projModifiersFirst }, 3000);
                StatusEffectData[] statusEffects = new StatusEffectData[] { projStatusEffectDataFirst };
                projectileData.statusEffects = statusEffects;
            }
            else
            {
                StatModifierData projModifiersFirst = new StatModifierData((int)BaseStat.Slow, -.2f, StatModifierType.Multiply);
                StatusEffectData projStatusEffectDataFirst = new StatusEffectData(StatusEffectType.DAZED, "Dazed", new StatModifierData[] { projModifiersFirst }, 3000);
                StatusEffectData[] statusEffects = new StatusEffectData[] { projStatusEffectDataFirst };
                projectileData.statusEffects = statusEffects;
            }                              

            return projectileData;
        }

        public override void Use(Humper.Base.Vector2 moveInput, Humper.Base.Vector2 mouseInput, long clientTime)
        {
            // On the first call with a delay, Use queues a PendingAbility and returns without
            // firing. The next call takes the else branch, fires, and clears waited for the
            // following cast.
            if (waitTime > 0 && !waited)
            {
                owner.abilitiesToProcess.Add(new PendingAbility(this, clientTime + waitTime));
                waited = true;
            }
            else
            {
                Humper.Base.Vector2 mouseDir = new Humper.Base.Vector2(mouseInput.X - owner.Position.X, mouseInput.Y - owner.Position.Y);
                float angle = (float)Math.Atan2(mouseDir.Y, mouseDir.X);

                ProjectileData projectileData = GetProjectileData();
                // num is inherited and is not set by this class.
                owner.Shoot(angle, num, 20, projectileData, owner.Position, clientTime);
                waited = false;

            }
        }

        public Damage GetDamage()
        {
            Damage damage = new Damage();
            if (augments.Contains(GUST_OF_THE_STORM))
            {
                // With a Damage stat of 100, GUST_OF_THE_STORM gives 85 and the default gives 50.
                int dmg = (int)(owner.stats[(int)BaseStat.Damage].Value * .85f);
                damage.min = dmg;
                damage.max = dmg;
            }
            else
            {
                int dmg = (int)(owner.stats[(int)BaseStat.Damage].Value * .5f);
                damage.min = dmg;
                damage.max = dmg;
            }
            return damage;
        }

        public override void LoadAugment(int id, int rank)
        {
            switch (id)
            {
                case BURST_OF_FROST:
                    // Only BURST_OF_FROST changes state here; every id is still added to augments.
                    waitTime = 666;
                    break;
                default:
                    break;
            }

            augments.Add(id);
        }

        public override void Dispose()
        {
        }
    }
}
