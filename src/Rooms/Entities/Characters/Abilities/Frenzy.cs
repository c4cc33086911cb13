 /*
  * Fires one projectile toward the mouse and, when that projectile ends on a target, grants the
  * owner a 5000 Berserk buff whose contents depend on the loaded augments. Use subscribes to each
  * spawned projectile's destroy event. The handler unsubscribes itself, and Dispose unsubscribes
  * whatever the latest Use spawned. Augment 1 cuts each hit to a quarter of its damage in exchange
  * for a stronger buff.
  */
 using Humper.Responses;
using System;
using System.Linq;
using Resources.Models;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class Frenzy : ShootAbility
    {
        public static int ID = 24;
        /// <summary>
        /// Holds projectiles from the latest Use only; each Use replaces the array, so Dispose can
        /// reach just that batch.
        /// </summary>
        private CharacterProjectile[] projs;
        public Frenzy(Character newOwner) : base(1, 0f, newOwner, Frenzy.ID) {
            // Empty rather than null, so a Dispose before any Use loops zero times.
            this.projs = new CharacterProjectile[0];
        }
        public override ProjectileData GetProjectileData()
        {
            var newProj = new ProjectileData();
            newProj.damage = this.GetDamage();
            newProj.lifetime = 320;
            newProj.speed = 12.5f;
            newProj.spriteOffset = 270;
            newProj.statusEffects = new StatusEffectData[] { };
            return newProj;
        }

        public override void Use(Humper.Base.Vector2 moveInput, Humper.Base.Vector2 mouseInput, long clientTime)
        {
            Humper.Base.Vector2 diff = new Humper.Base.Vector2(mouseInput.X - base.owner.Position.X, mouseInput.Y - base.owner.Position.Y);
            float angle = (float)Math.Atan2(diff.Y, diff.X);
            var projData = this.GetProjectileData();
            // Shoot returns the spawned projectiles, and hooking them is what links their hits
            // back to this ability.
            projs = this.owner.Shoot(angle, 1, 0f, projData, this.owner.Position, clientTime);
            for(int i =0; i < projs.Length; i++)
            {
                projs[i].OnProjectileDestroyed += OnProjectileDestroyed;
            }
        } 

        public Damage GetDamage()
        {
            var newDmg = new Damage();
            int dmgMin = 0;
            int dmgMax = 0;
            if (!this.owner.inventory.items[0].IsEmpty())
            {
                dmgMin = this.owner.inventory.items[0].itemData.projectiles[0].damage.min;
                dmgMax = this.owner.inventory.items[0].itemData.projectiles[0].damage.max;
            }
            // Augment 1 quarters the usual damage. Weapon 30–50 and stat 2 of 20 give 40 + 11 =
            // 51, and 51 × 0.25 = 12.75 truncates to 12.
            if(this.augments.Contains(1))
            {
                var dmg = (int)(((dmgMin + dmgMax) / 2.0f + (this.owner.stats[2].Value * .55f))*.25f);
                newDmg.min = dmg;
                newDmg.max = dmg;
            }
            else
            {
                var dmg = (int)((dmgMin + dmgMax) / 2.0f + (this.owner.stats[2].Value * .55f));
                newDmg.min = dmg;
                newDmg.max = dmg;
            }
            
            return newDmg;
        }

        public override void LoadAugment(int id, int rank)
        {
            this.augments.Add(id);
        }

        private void OnProjectileDestroyed(object sender, OnProjectileDestroyedEventArgs e)
        {
            var p = (CharacterProjectile)sender;
            // A destroy with no target grants nothing but still unsubscribes below.
            if (e.target != null)
            {
                // A 10% defense cut is part of every Berserk given here.
                var defenseCut = new StatModifierData(StatsType.Defense, -.10f, StatModifierType.Percent);
                // Augment 0 takes priority over augment 1: it grants a flat +10 Dexterity and
                // skips augment 1's extra modifier.
                if (this.augments.Contains(0))
                {
                    var buff = new StatModifierData(StatsType.Dexterity, 10, StatModifierType.Flat);
                    this.owner.AddStatusEffect(StatusEffectType.Berserk, "Berserk", new StatModifierData[] { buff, defenseCut }, false, e.clientTime + 5000);
                }
                else
                {
                    // Without augment 0 the buff is +6 Dexterity and +5 Speed, plus a flat 35 on
                    // stat 17 when augment 1 is loaded.
                    var berserkBuff = new StatModifierData(StatsType.Speed, 5, StatModifierType.Flat);
                    var status = new StatModifierData(StatsType.Dexterity, 6, StatModifierType.Flat);
                    if (this.augments.Contains(1))
                    {
                        var crit = new StatModifierData(17, 35, StatModifierType.Flat);
                        this.owner.AddStatusEffect(StatusEffectType.Berserk, "Berserk", new StatModifierData[] { status, defenseCut, berserkBuff, crit}, false, e.clientTime + 5000);
                    }
                    else
                    {
                        this.owner.AddStatusEffect(StatusEffectType.Berserk, "Berserk", new StatModifierData[] { status, defenseCut, berserkBuff }, false, e.clientTime + 5000);
                    }
                }
            }
            // Runs on every destroy, hit or not, so each projectile triggers at most one buff.
            p.OnProjectileDestroyed -= OnProjectileDestroyed;
        }

        public override void Dispose()
        {
            // Only the latest batch is reachable here; projectiles destroyed earlier have already
            // unsubscribed themselves.
            for (int i = 0; i < projs.Length; i++)
            {
                projs[i].OnProjectileDestroyed -= OnProjectileDestroyed;
            }
            projs = null;
        }
    }
}
