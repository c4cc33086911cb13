 /*
  * Fires one projectile per use. On two of every three calls it also queues a PendingAbility for
  * itself on the owner, 333 after the shot. Augment 0 hooks each projectile so that a hit on a
  * Shielded target makes that projectile armor-piercing. Augment 1 grants a flat Speed buff on
  * every call. Damage is recomputed per shot from weapon slot 0 and stat 3.
  */
 using Humper.Responses;
using System;
using Resources.Models;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class TripleTap : ShootAbility
    {
        public static int ID = 9;
        /// <summary>
        /// Position in the three-call cycle: at 0 or 1 a call queues a follow-up and advances; at 2
        /// it resets to 0 without queuing.
        /// </summary>
        private int counter;
        /// <summary>
        /// Flat Speed bonus for augment 1, 8–12 by rank; it stays 0 otherwise.
        /// </summary>
        private int bonusSpeed;
        private CharacterProjectile[] projs;

        public TripleTap(Character newOwner) : base(1, 0f, newOwner, TripleTap.ID)
        {
            this.projs = new CharacterProjectile[0];
        }
        public override void Use(Humper.Base.Vector2 moveInput, Humper.Base.Vector2 mouseInput, long clientTime)
        {
            Humper.Base.Vector2 diff = new Humper.Base.Vector2(mouseInput.X - base.owner.Position.X, mouseInput.Y - base.owner.Position.Y);
            float angle = (float)Math.Atan2(diff.Y, diff.X);
            var projData = this.GetProjectileData();
            projs = this.owner.Shoot(angle, 1, 0f, projData, this.owner.Position, clientTime);
            // Only augment 0 hooks projectiles, so without it projs is still replaced but nothing
            // is subscribed.
            if (this.augments.Contains(0))
            {
                for(int i = 0; i< projs.Length; i++)
                {
                    this.projs[i].OnProjectileDestroyed += OnProjectileDestroyed;
                }
            }
            if(this.augments.Contains(1))
            {
                var speedBuff = new StatModifierData(StatsType.Speed, this.bonusSpeed, StatModifierType.Flat);
                this.owner.AddStatusEffect(StatusEffectType.Speedy, "Speedy", new StatModifierData[] { speedBuff }, false, clientTime + 3000);
            }
            // Trace from 0: call one queues and sets 1, call two queues and sets 2, call three
            // resets to 0.
            if (counter == 2)
            {
                counter = 0;
            }
            else
            {
                base.owner.abilitiesToProcess.Add(new PendingAbility(this, clientTime + 333));
                counter++;
            }
        }

        private void OnProjectileDestroyed(object sender, OnProjectileDestroyedEventArgs e)
        {
            var p = (CharacterProjectile)sender;
            if( e.target != null)
            {
                if(e.target.HasStatusEffect(StatusEffectType.Shielded))
                {
                    p.projectileData.armorPiercing = true;
                }
            }

            p.OnProjectileDestroyed -= OnProjectileDestroyed;
        }

        public override ProjectileData GetProjectileData()
        {
            var newProj = new ProjectileData();
            newProj.damage = this.GetDamage();
            newProj.lifetime = 560;
            newProj.speed = 12.5f;
            newProj.spriteOffset = 270;
            newProj.statusEffects = new StatusEffectData[0];
            return newProj;
        }
        public override void LoadAugment(int id, int rank)
        {
            switch(id)
            {
                case 1:
                    // Rank must be 0–4. Other ids are only recorded.
                    this.bonusSpeed = new int[] { 8, 9, 10, 11, 12 }[rank];
                    break;
            }
            this.augments.Add(id);
        }
        public Damage GetDamage()
        {
            Damage newDmg = new Damage();
            int dmgMin = 0;
            int dmgMax = 0;
            if (!this.owner.inventory.items[0].IsEmpty())
            {
                dmgMin = this.owner.inventory.items[0].itemData.projectiles[0].damage.min;
                dmgMax = this.owner.inventory.items[0].itemData.projectiles[0].damage.max;
            }
            // Each part is truncated separately. For example, weapon 30–45 gives 37 and stat 3 of
            // 11 gives 13, for a total of 50.
            var dmg = (int)((dmgMin + dmgMax) / 2.0f) + (int)(this.owner.stats[3].Value * 1.2f);
            newDmg.min = dmg;
            newDmg.max = dmg;
            return newDmg;
        }

        public override void Dispose()
        {
            // Only the latest shot's projectiles are reachable; earlier ones unhook themselves
            // when destroyed.
            for (int i = 0; i < projs.Length; i++)
            {
                projs[i].OnProjectileDestroyed -= OnProjectileDestroyed;
            }
            projs = null;
        }
    }
}
