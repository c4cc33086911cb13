 /*
  * Primary weapon attack. It fires the slot-0 weapon's shot pattern toward the mouse, builds
  * projectile stats from that weapon and stat 2, and sets the next allowed use time from stat 5
  * and the weapon's rate of fire. Ranked augments set scalar fields in LoadAugment, and Use and
  * the projectile-destroy handler then apply them: Flurry on the caster, the rest on the hit
  * target or the projectile. Timers for the Slowed and Flurry effects are kept here, and Dispose
  * unhooks the latest projectiles and zeroes every augment value.
  */
 using Humper.Responses;
using Resources.Models;
using System;
using System.Linq;
using Worker.Rooms.Entities.Characters.Stats;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class Shoot : ShootAbility
    {
        public static int ID = 1;
        private CharacterProjectile[] projs;
        private float rangeExtension;

        /// <summary>
        /// Augment ids as passed to LoadAugment and stored in augments. EXPLOSIVE_MAGIC has no
        /// ranked value and always uses a fixed 1.12 multiplier.
        /// </summary>
        public const int MARKSMANSHIP = 0;
        public const int DEVASTATING_BLOWS = 1;
        public const int OPEN_WOUNDS = 2;
        public const int FLURRY = 3;
        public const int KING_OF_COLD = 4;
        public const int CATCH_AND_KILL = 5;
        public const int EXPLOSIVE_MAGIC = 6;
        private float bleedCDMultiplier;
        private float bleedDamageMultiplier;
        private float dexBoost;
        private float slowAmount;
        private float bonusDamageToSlow;
        /// <summary>
        /// Earliest e.clientTime at which King of Cold may slow again; this one timer is shared
        /// across all targets.
        /// </summary>
        private long nextSlowTime;
        /// <summary>
        /// Earliest clientTime at which Flurry may trigger again.
        /// </summary>
        private long nextFlurryTime;

        public Shoot(Character owner) : base(1, 0f, owner, Shoot.ID) {
            this.projs = new CharacterProjectile[0];
            this.rangeExtension = 0f;
            this.bleedCDMultiplier = 0f;
            this.bleedDamageMultiplier = 0f;
            this.dexBoost = 0f;
            this.slowAmount = 0f;
            this.bonusDamageToSlow = 0f;
            this.nextSlowTime = 0;
            this.nextFlurryTime = 0;
        }
        public override void LoadAugment(int id, int rank)
        {
            switch (id)
            {
                case MARKSMANSHIP:
                    // Each ranked table has five entries, so rank must be 0–4 or the indexing
                    // throws IndexOutOfRangeException.
                    this.rangeExtension = new float[] {.20f, .40f, .60f, .80f, 1f}[rank];
                    break;
                case DEVASTATING_BLOWS:
                    this.bleedCDMultiplier = new float[] { .10f, .15f, .20f, .25f, .30f }[rank];
                    break;
                case OPEN_WOUNDS:
                    this.bleedDamageMultiplier = new float[] { 1.01f, 1.02f, 1.03f, 1.04f, 1.05f }[rank];
                    break;
                case FLURRY:
                    this.dexBoost = new float[] { .04f, .08f, .12f, .16f, .20f }[rank];
                    break;
                case KING_OF_COLD:
                    this.slowAmount = new float[] { -.35f, -.45f, -.55f, -.65f, -.75f }[rank];
                    break;
                case CATCH_AND_KILL:
                    this.bonusDamageToSlow = new float[] { 1.01f, 1.02f, 1.03f, 1.04f, 1.05f }[rank];
                    break;
            }

            this.augments.Add(id);
        }
        public override void Use(Humper.Base.Vector2 moveInput, Humper.Base.Vector2 mouseInput, long clientTime)
        {
            var diff = mouseInput - owner.Position;
            var angle = (float)Math.Atan2(diff.Y, diff.X);
            var desc = this.owner.inventory.items[0].itemData;
            // Shot count and spread come from the weapon, not from the num and space given to the
            // base constructor.
            projs = this.owner.Shoot(angle, desc.numShots, desc.shotSpace, GetProjectileData(), this.owner.Position, clientTime);

            for (int i = 0; i < projs.Length; i++)
            {
                projs[i].OnProjectileDestroyed += OnProjectileDestroyed;
            }

            if (this.augments.Contains(FLURRY))
            {
                // Seeded by the truncated clientTime, so two uses at the same clientTime roll the
                // same value. A 1.5% success is then still gated by a 5000 lockout after the
                // previous success.
                var roll = new Random((int)clientTime);
                if (roll.NextDouble() < .015f)
                {
                    if (clientTime > this.nextFlurryTime)
                    {
                        var dexBoost = new StatModifierData(StatsType.Dexterity, this.dexBoost, StatModifierType.Percent);
                        this.owner.AddStatusEffect(StatusEffectType.Berserk, "Berserk", new StatModifierData[] { dexBoost }, false, clientTime + 3000);
                        this.nextFlurryTime = clientTime + 5000;
                    }
                }
            }
            // Shots per second are stat 5 over 12, times the rate of fire. Stat 5 of 24 and rate 1
            // give 2, so endTime lands 500 after this use. CanUse requires stat 5 above 0, which
            // keeps this divisor non-zero.
            float speed = this.owner.stats[5].Value / 12f * desc.rateOfFire;
            this.endTime = clientTime + (int)(1000 / speed);
        }

        public override bool CanUse()
        {
            // Both guards matter, because GetProjectileData and Use read slot 0 without checking
            // it.
            return base.CanUse() && !this.owner.inventory.items[0].IsEmpty() && this.owner.stats[5].Value > 0;
        }

        public override ProjectileData GetProjectileData()
        {
            var newProj = new ProjectileData();
            var weapon = this.owner.inventory.items[0].itemData.projectiles[0];
            var newDmg = new Damage();
            // Half the weapon value plus 1.5% of it per point of stat 2. For example, min 40 with
            // stat 2 of 50 gives 20 + 30 = 50.
            newDmg.min = (int)((weapon.damage.min / 2.0f) + (.015f * this.owner.stats[2].Value * weapon.damage.min));
            newDmg.max = (int)((weapon.damage.max / 2.0f) + (.015f * this.owner.stats[2].Value * weapon.damage.max));
            newProj.armorPiercing = weapon.armorPiercing;
            newProj.boomerang = weapon.boomerang;
            newProj.damage = newDmg;
            // Range extension adds a fraction of 1000 / speed. Rank 1 (0.4) at speed 20 adds 0.4 ×
            // 50 = 20 to lifetime.
            newProj.lifetime = weapon.lifetime + (int)(this.rangeExtension * (1000 / weapon.speed));
            newProj.piercing = weapon.piercing;
            newProj.speed = weapon.speed;
            newProj.critChance = weapon.critChance;
            newProj.critDamage = weapon.critDamage;
            newProj.spriteOffset = weapon.spriteOffset;
            newProj.statusEffects = weapon.statusEffects;
            return newProj;
        }
        private void OnProjectileDestroyed(object sender, OnProjectileDestroyedEventArgs e)
        {
            var p = (CharacterProjectile)sender;

            // Every effect here needs a target. The damage multipliers run in order, each
            // truncated: 100 with Open Wounds rank 2 becomes 103, and Explosive Magic on a
            // Shielded target then makes 115.
            if (e.target != null)
            {
                if (this.augments.Contains(DEVASTATING_BLOWS))
                {
                    if (e.target.HasStatusEffect(StatusEffectType.Bleeding))
                    {
                        // Devastating Blows adds 0.10–0.30, by rank, to this projectile's crit
                        // damage when the target is bleeding.
                        p.projectileData.critDamage += this.bleedCDMultiplier;
                    }
                }
                if (this.augments.Contains(OPEN_WOUNDS))
                {
                    if (e.target.HasStatusEffect(StatusEffectType.Bleeding))
                    {
                        p.damage = (int)(p.damage * this.bleedDamageMultiplier);
                    }
                }
                if (this.augments.Contains(KING_OF_COLD))
                {
                    // A target counts here when its stat 4 is below that stat's base value, and
                    // the cast requires stats[4] to be a BaseStat. The slow lasts 3000 and then
                    // locks out for 16000.
                    if (e.target.stats[4].Value < ((BaseStat)e.target.stats[4]).BaseValue &&  e.clientTime > this.nextSlowTime)
                    {
                        var speedSlow = new StatModifierData(StatsType.Speed, this.slowAmount, StatModifierType.Percent);
                        e.target.AddStatusEffect(StatusEffectType.Slowed, "Slowed", new StatModifierData[] { speedSlow }, false, e.clientTime + 3000);
                        this.nextSlowTime = e.clientTime + 16000;
                    }
                }
                if (this.augments.Contains(CATCH_AND_KILL))
                {
                    // Catch and Kill uses the same below-base test but has no lockout.
                    if(e.target.stats[4].Value < ((BaseStat)e.target.stats[4]).BaseValue)
                    {
                        p.damage = (int)(p.damage * this.bonusDamageToSlow);
                    }
                }
                if (this.augments.Contains(EXPLOSIVE_MAGIC))
                {
                    if (e.target.HasStatusEffect(StatusEffectType.Shielded))
                    {
                        p.damage = (int)(p.damage * 1.12f);
                    }
                }
            }
            // Unhooks after every destroy, so each projectile is handled once.
            p.OnProjectileDestroyed -= OnProjectileDestroyed;
        }

        public override void Reset()
        {
            // Recomputes the fire interval from the owner's last client time rather than a new
            // use, using the same stat-5 formula as Use.
            float speed = this.owner.stats[5].Value / 12f * this.owner.inventory.items[0].itemData.rateOfFire;
            this.endTime = this.owner.lastClientTime + (int)(1000 / speed);
        }

        public override void Dispose()
        {
            // Puts the ability back to its constructed state, with projs left empty rather than
            // null, so Use and Dispose stay valid afterwards.
            for (int i = 0; i < projs.Length; i++)
            {
                projs[i].OnProjectileDestroyed -= OnProjectileDestroyed;
            }
            projs = new CharacterProjectile[0];
            this.rangeExtension = 0f;
            this.bleedCDMultiplier = 0f;
            this.bleedDamageMultiplier = 0f;
            this.dexBoost = 0f;
            this.slowAmount = 0f;
            this.bonusDamageToSlow = 0f;
            this.nextSlowTime = 0;
            this.nextFlurryTime = 0;
        }
    }
}
