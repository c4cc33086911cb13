 /*
  * Fires one piercing projectile toward the mouse, with damage taken from the weapon in inventory
  * slot 0 and a stat, and can add a bleed and a self-heal. LoadAugment records the augment and
  * sets the base cooldown, which GetCooldown then shrinks by a stat percentage. GetProjectileData,
  * GetDamage and GetBleedDamage run again on every use, so stat and weapon changes take effect at
  * once.
  */
 using Humper.Responses;
using System;
using System.Linq;
using Resources.Models;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class Cleave : ShootAbility
    {
        /// <summary>
        /// Base cooldown before the stat reduction in GetCooldown; LoadAugment replaces it.
        /// </summary>
        private int nCooldown = 6000;
        public static int ID = 16;
        public Cleave(Character newOwner) : base(1, 0f, newOwner, Cleave.ID) {;}
        public override ProjectileData GetProjectileData()
        {
            var newProj = new ProjectileData();
            newProj.damage = GetDamage();
            newProj.lifetime = 120;
            newProj.speed = 25f;
            newProj.piercing = true;
            newProj.spriteOffset = 270;
            newProj.statusEffects = new StatusEffectData[] { };
            // Augment 0 adds a 4000 Bleeding effect carried by the projectile: a flat negative
            // modifier of GetBleedDamage on stat 17.
            if (this.augments.Contains(0))
            {
                var bleed = new StatModifierData(17, -this.GetBleedDamage(), StatModifierType.Flat);
                var effect = new StatusEffectData(StatusEffectType.Bleeding, "Bleeding", new StatModifierData[] { bleed }, 4000, true);
                newProj.statusEffects = new StatusEffectData[] { effect };
            }
            return newProj;
        }

        public override void Use(Humper.Base.Vector2 moveInput, Humper.Base.Vector2 mouseInput, long clientTime)
        {
            Humper.Base.Vector2 diff = new Humper.Base.Vector2(mouseInput.X - base.owner.Position.X, mouseInput.Y - base.owner.Position.Y);
            float angle = (float)Math.Atan2(diff.Y, diff.X);
            var projData = this.GetProjectileData();
            this.owner.Shoot(angle, 1, 0f, projData, this.owner.Position, clientTime);
            // Augment 1 also heals the caster with a 50% HP percent modifier lasting 3000 after
            // each cast.
            if (this.augments.Contains(1))
            {
                var healBuff = new StatModifierData(StatsType.HP, .5f, StatModifierType.Percent);
                this.owner.AddStatusEffect(StatusEffectType.Healing, "Healing", new StatModifierData[] { healBuff }, false, clientTime + 3000);
            }
        }

        public Damage GetDamage()
        {
            var newDmg = new Damage();
            var dmgMax = 0;
            var dmgMin = 0;
            // With slot 0 empty, the weapon part stays 0 and only the stat part counts.
            if (!this.owner.inventory.items[0].IsEmpty())
            {
                dmgMin = this.owner.inventory.items[0].itemData.projectiles[0].damage.min;
                dmgMax = this.owner.inventory.items[0].itemData.projectiles[0].damage.max;
            }
            // Weapon average plus 1.2 times stat 2, truncated. Min and max are equal, so the
            // damage never varies. For example, weapon 30–50 and stat 10 give 40 + 12 = 52.
            var dmg = (int)((dmgMax + dmgMin) / 2.0f + (this.owner.stats[2].Value * 1.2f));
            newDmg.min = dmg;
            newDmg.max = dmg;
            return newDmg;
        }

        public int GetBleedDamage()
        {
            var bleedDmg = 0;
            var dmgMax = 0;
            var dmgMin = 0;
            if(!this.owner.inventory.items[0].IsEmpty())
            {
                dmgMin = this.owner.inventory.items[0].itemData.projectiles[0].damage.min;
                dmgMax = this.owner.inventory.items[0].itemData.projectiles[0].damage.max;
            }
            // Uses the same weapon average but scales stat 3 by 1.5. For example, weapon 30–50 and
            // stat 10 give 40 + 15 = 55 bleed.
            bleedDmg = (int)((dmgMin + dmgMax) / 2.0f + (this.owner.stats[3].Value * 1.5f));
            return bleedDmg;
        }

        public override void LoadAugment(int id, int rank)
        {
            // If both augments load, the later call decides the cooldown: 6500 for augment 0, 8500
            // for augment 1.
            switch(id)
            {
                case 0:
                    this.nCooldown = 6500;
                    break;
                case 1:
                    this.nCooldown = 8500;
                    break;
            }
            this.augments.Add(id);
        }

        public override int GetCooldown()
        {
            // Reduces the base by stat 16 read as a percent: 6000 with a value of 20 gives 6000 -
            // 1200 = 4800. A value of 100 or more gives 0 or a negative result.
            return (int)(this.nCooldown - (this.nCooldown * (this.owner.stats[16].Value / 100.0f)));
        }

        public override void Dispose()
        {

        }
    }
}
