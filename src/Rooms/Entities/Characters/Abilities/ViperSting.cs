 /*
  * Fires two projectiles 20 apart that carry a Poisoned effect, with its strength taken from
  * weapon slot 0 and stat 3. Augment 0 gives each hit a rank-based chance to clear endTime.
  * Augment 1 turns the direct hit into 1 damage but stretches the poison from 5000 to 8000. Use
  * subscribes the projectiles only when augment 0 is loaded, and the handler unhooks itself.
  */
 using Humper.Responses;
using System;
using Resources.Models;
using Worker.Rooms.Entities.Projectiles;
namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class ViperSting : ShootAbility
    {
        public static int ID = 4;
        /// <summary>
        /// Chance by augment 0 rank, from 1% to 5%; the rank must be 0–4.
        /// </summary>
        private readonly float[] values = new float[] { .01f, .02f, .03f, .04f, .05f };
        /// <summary>
        /// Stays 0 unless augment 0 loads, and the handler that reads it is attached only with
        /// augment 0.
        /// </summary>
        private float chanceOfCd;
        private CharacterProjectile[] projs;
        public ViperSting(Character newOwner) : base(2, 20f, newOwner, ViperSting.ID)
        {
            this.projs = new CharacterProjectile[0];
        }

        public override void Use(Humper.Base.Vector2 moveInput, Humper.Base.Vector2 mouseInput, long clientTime)
        {
            Humper.Base.Vector2 diff = new Humper.Base.Vector2(mouseInput.X - base.owner.Position.X, mouseInput.Y - base.owner.Position.Y);
            float angle = (float)Math.Atan2(diff.Y, diff.X);
            ProjectileData projData = this.GetProjectileData();
            // Passes 2 and 20f directly, matching the values given to the base constructor.
            projs = this.owner.Shoot(angle, 2, 20f, projData, this.owner.Position, clientTime);
            if (this.augments.Contains(0))
            {
                for (int i = 0; i < projs.Length; i++)
                {
                    this.projs[i].OnProjectileDestroyed += OnProjectileDestroyed;
                }
            }
        }
        public override void LoadAugment(int id, int rank)
        {
            switch (id)
            {
                case 0:
                    this.chanceOfCd = this.values[rank];
                    break;
            }
            this.augments.Add(id);
        }
        public override ProjectileData GetProjectileData()
        {
            var newProj = new ProjectileData();
            var dmg = new Damage();
            // The poison is a flat negative modifier of GetPoisonDamage on stat 17, carried by the
            // projectile.
            var status = new StatModifierData(17, -this.GetPoisonDamage(), StatModifierType.Flat);
            var effect = new StatusEffectData(StatusEffectType.Poisoned, "Poisoned", new StatModifierData[] { status },5000, true);
            if (this.augments.Contains(1))
            {
                effect = new StatusEffectData(StatusEffectType.Poisoned, "Poisoned", new StatModifierData[] { status }, 8000, true);
                dmg.min = 1;
                dmg.max = 1;
            }
            else
            {
                // Without augment 1, direct damage is 25 plus a fifth of stat 3, truncated: stat 3
                // of 30 gives 31.
                dmg.min = (int)(this.owner.stats[3].Value * .2f) + 25;
                dmg.max = (int)(this.owner.stats[3].Value * .2f) + 25;
            }
            newProj.damage = dmg;
            newProj.lifetime = 560;
            newProj.speed = 12.5f;
            newProj.spriteOffset = 270;
            newProj.statusEffects = new StatusEffectData[] { effect };
            return newProj;
        }

        public int GetPoisonDamage()
        {
            var poisonDmg = 0;
            var dmgMin = 0;
            var dmgMax = 0;
            if (!this.owner.inventory.items[0].IsEmpty())
            {
                dmgMin = this.owner.inventory.items[0].itemData.projectiles[0].damage.min;
                dmgMax = this.owner.inventory.items[0].itemData.projectiles[0].damage.max;
            }
            // Weapon average plus 1.1 times stat 3. For example, weapon 30–50 and stat 3 of 20
            // give 40 + 22 = 62.
            poisonDmg = (int)((dmgMin + dmgMax) / 2.0f + (this.owner.stats[3].Value * 1.1f));
            return poisonDmg;
        }

        private void OnProjectileDestroyed(object sender, OnProjectileDestroyedEventArgs e)
        {
            var p = (CharacterProjectile)sender;
            if (e.target != null)
            {
                // Seeded by the projectile's entityId, so a given projectile always rolls the same
                // value.
                var roll = new Random(p.entityId);
                if(roll.NextDouble() < this.chanceOfCd)
                {
                    // Zeroes endTime, the field Shoot.Use sets to the next allowed use time.
                    this.endTime = 0;
                }
            }
            p.OnProjectileDestroyed -= OnProjectileDestroyed;
        }
        public override void Dispose()
        {
            // Unhooks only the latest pair, then sets projs to null.
            for (int i = 0; i < projs.Length; i++)
            {
                projs[i].OnProjectileDestroyed -= OnProjectileDestroyed;
            }
            projs = null;
        }
    }
}
