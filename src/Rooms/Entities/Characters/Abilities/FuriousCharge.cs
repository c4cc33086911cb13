 /*
  * Dashes the owner toward the mouse. It fires one projectile first, then moves the owner a set
  * distance along the same angle with the slide collision response, and grants 750 of Invincible.
  * Augments trade mana cost, dash distance and damage, and augment 1 makes the projectile stun.
  * LoadAugment sets the fields that GetManaCost and Use read, so augments must be loaded before a
  * use for their values to apply.
  */
 using Humper.Base;
using Humper.Responses;
using System;
using System.Linq;
using Resources.Models;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class FuriousCharge : ShootAbility
    {
        public static int ID = 25;
        /// <summary>
        /// Dash length along the aim direction: 4 by default, 6 with augment 0, 3 with augment 1.
        /// </summary>
        private float distance = 4f;
        private int rollTicks = 5;
        private int manaCost = 95;

        public FuriousCharge(Character newOwner) : base(1, 0f, newOwner, FuriousCharge.ID) { }
        public override ProjectileData GetProjectileData()
        {
            var newProj = new ProjectileData();
            newProj.spriteOffset = 270;
            newProj.lifetime = 480;
            newProj.speed = 20f;
            newProj.damage = this.GetDamage();
            newProj.critDamage = .5f;
            newProj.statusEffects = new StatusEffectData[] { };
            // Augment 1 adds a 1000 Stunned effect: a Multiply modifier of -1 on Dexterity.
            if(this.augments.Contains(1))
            {
                var stun = new StatModifierData(StatsType.Dexterity, -1, StatModifierType.Multiply);
                var effect = new StatusEffectData(StatusEffectType.Stunned, "Stunned", new StatModifierData[] { stun }, 1000);
                newProj.statusEffects = new StatusEffectData[] { effect };
            }
            return newProj;
        }

        public override void Use(Humper.Base.Vector2 moveInput, Humper.Base.Vector2 mouseInput, long clientTime)
        {
            var diff = mouseInput - owner.Position;
            // The angle is taken before moving, so the projectile and the dash share the pre-dash
            // aim.
            var angle = (float)Math.Atan2(diff.Y, diff.X);
            
            // Fires from the current position, so the projectile starts where the dash begins.
            this.Shoot(mouseInput, clientTime);
            // Polar offset of length distance. At an angle of 0 with distance 4 the requested move
            // is (4, 0), which SetPosition then resolves with the slide response.
            var posDiff = new Vector2((float)Math.Cos(angle) * distance, (float)Math.Sin(angle) * distance);
            this.owner.SetPosition(this.owner.Position + posDiff, clientTime, CollisionResponses.Slide);
            // lastPosition is set to wherever SetPosition actually left the owner, not to the
            // requested target.
            this.owner.lastPosition = this.owner.Position;
            this.owner.AddStatusEffect(StatusEffectType.Invincible, "Invincible", new StatModifierData[] { }, false, clientTime + 750);
        }
        public void Shoot( Humper.Base.Vector2 mouseInput, long clientTime)
        {
            Humper.Base.Vector2 diff = new Humper.Base.Vector2(mouseInput.X - base.owner.Position.X, mouseInput.Y - base.owner.Position.Y);
            float angle = (float)Math.Atan2(diff.Y, diff.X);
            var projData = this.GetProjectileData();
            this.owner.Shoot(angle, 1, 0f, projData, this.owner.Position, clientTime);
        }

        public Damage GetDamage()
        {
            var newDmg = new Damage();
            // With no weapon in slot 0 the Damage is returned as constructed. Otherwise the
            // weapon's max is used, not its average.
            if (!this.owner.inventory.items[0].IsEmpty())
            {
                var dmgMax = this.owner.inventory.items[0].itemData.projectiles[0].damage.max;
                var dmg = (int)(dmgMax + (this.owner.stats[2].Value * .8f));
                // Augment 0 takes priority. Weapon max 60 and stat 2 of 50 give 60 + 40 = 100
                // normally, 70 with augment 0, and 60 + 45 = 105 with augment 1.
                if(this.augments.Contains(0))
                {
                    dmg = (int)((dmgMax + (this.owner.stats[2].Value * .8f))*.7f);
                }else if(this.augments.Contains(1))
                {
                    dmg = (int)(dmgMax + (this.owner.stats[2].Value * .9f));
                }
                newDmg.min = dmg;
                newDmg.max = dmg;
            }
            return newDmg;
        }

        public override void LoadAugment(int id, int rank)
        {
            // If both augments load, the later call sets both the mana cost and the distance.
            switch(id)
            {
                case 0:
                    this.manaCost = 105;
                    this.distance = 6f;
                    break;
                case 1:
                    this.manaCost = 115;
                    this.distance = 3f;
                    break;
            }
            this.augments.Add(id);
        }
        public override int GetManaCost()
        {
            return this.manaCost;
        }

        public override void Dispose()
        {
            
        }
    }
}
