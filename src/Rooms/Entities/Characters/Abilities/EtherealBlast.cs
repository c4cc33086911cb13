/*
 * Fires a spread of boomerang, piercing projectiles toward the cursor; the shot count and spacing
 * come from the inherited num and space fields. When augment 0 or 1 is loaded, Use subscribes to
 * each projectile's destruction event. The handler raises that projectile's damage by 20% if the
 * target carries Frozen (augment 0) or Siphoned (augment 1), then unsubscribes itself. Augment 2
 * collapses the spread to one projectile and uses a larger agility multiplier in GetDamage.
 * Dispose detaches the handler from the latest volley and drops the array.
 */
using System;
using Resources.Models;
using Humper.Base;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Enemies;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class EtherealBlast : ShootAbility
    {
        public static int ID = 6;
        /// <summary>
        /// Holds only the most recent volley; each Use replaces it, so Dispose reaches only those
        /// projectiles.
        /// </summary>
        private CharacterProjectile[] projs;

        public EtherealBlast(Character newOwner) : base(3, 20f, newOwner, EtherealBlast.ID)
        {
            // Starts as an empty array so Dispose can loop safely before the first Use.
            projs = new CharacterProjectile[0];
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            Vector2 delta = new Vector2(mouseInput.X - owner.Position.X, mouseInput.Y - owner.Position.Y);
            float angle = (float) Math.Atan2(delta.Y, delta.X);

            ProjectileData data = GetProjectileData();

            this.projs = owner.Shoot(angle, num, space, data, owner.Position, clientTime);
            
            if (augments.Contains(0) || augments.Contains(1))
            {
                for (int i = 0; i < projs.Length; i++)
                {
                    projs[i].OnProjectileDestroyed += OnProjectileDestroyed;
                }
            }
        }

        private void OnProjectileDestroyed(object sender, OnProjectileDestroyedEventArgs e)
        {
            CharacterProjectile projectile = (CharacterProjectile) sender;
            // With no target, the damage is left as it was.
            if (e.target != null)
            {
                // Augment 0 is checked first, so with both augments loaded only Frozen is tested.
                // Example: damage 100 on a Frozen target becomes (int)120.
                if (augments.Contains(0))
                {
                    if (e.target.HasStatusEffect(StatusEffectType.Frozen))
                        projectile.damage = (int) (projectile.damage * 1.2f);
                }
                else if (augments.Contains(1))
                {
                    if (e.target.HasStatusEffect(StatusEffectType.Siphoned))
                        projectile.damage = (int) (projectile.damage * 1.2f);
                }
            }

            // Removing the handler here means each projectile runs it at most once.
            projectile.OnProjectileDestroyed -= OnProjectileDestroyed;
        }


        public override ProjectileData GetProjectileData()
        {
            ProjectileData data = new ProjectileData()
            {
                damage = GetDamage(),
                lifetime = 680,
                speed = 12.5f,
                boomerang = true,
                piercing = true,
                spriteOffset = 270
            };

            return data;
        }

        public Damage GetDamage()
        {
            Damage damage = new Damage();

            // With an empty first slot, min and max keep their Damage defaults and no agility is
            // added.
            if (!owner.inventory.items[0].IsEmpty())
            {
                damage.min = owner.inventory.items[0].itemData.projectiles[0].damage.min;
                damage.max = owner.inventory.items[0].itemData.projectiles[0].damage.max;

                // Example: bow 20–30 and agility 60 give 25 + 60*1.2/1.5 = 25 + 48 = 73. Under
                // augment 2 this becomes 25 + (int)183 = 208.
                int avg = (int) ((damage.min + damage.max) / 2f +
                                 owner.stats[(int) ModifierTypes.Agility].Value * 1.2f / 1.5f);

                if (augments.Contains(2))
                {
                    avg = (int) ((damage.min + damage.max) / 2f) +
                          (int) (owner.stats[(int) ModifierTypes.Agility].Value * 3.05f);
                }

                damage.min = avg;
                damage.max = avg;
            }

            return damage;
        }

        public override void LoadAugment(int id, int rank)
        {
            switch (id)
            {
                case 2:
                    // Augment 2 reduces the shot to a single projectile with no spacing, replacing
                    // the default spread.
                    this.num = 1;
                    this.space = 0;
                    break;
            }

            augments.Add(id);
        }

        public override void Dispose()
        {
            for (int i = 0; i < projs.Length; i++)
            {
                projs[i].OnProjectileDestroyed -= OnProjectileDestroyed;
            }

            projs = null;
        }
    }
}
