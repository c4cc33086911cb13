/*
 * Fires one arrow at each Marked enemy within 8 units of the owner, so one use can fire several
 * shots or none. The cooldown is maxCooldown reduced by the owner's CooldownReduction percentage.
 * Augment 0 lowers the base cooldown and adds crit damage; augment 1 raises it and adds crit
 * chance. Each arrow deals bow average plus 1.2 times agility.
 */
using System;
using Resources.Models;
using Humper;
using Humper.Base;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Enemies;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class MarkedShot : ShootAbility
    {
        public static int ID = 11;
        /// <summary>
        /// Base cooldown before reduction. Augment 0 sets it to 500 and augment 1 to 1000.
        /// </summary>
        private int maxCooldown = 666;

        public MarkedShot(Character newOwner) : base(1, 0f, newOwner, MarkedShot.ID)
        {
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            // The 16x16 box is searched around the owner, and the later check trims it to radius
            // 8.
            IBox[] targets = ConnectionManager.Instance.room.world.Find(owner.Position.X - 8, owner.Position.Y - 8, 16, 16,
                CollisionTag.Enemy);


            for (int i = 0; i < targets.Length; i++)
            {
                Enemy enemy = (Enemy) targets[i].Data;
                // The range test uses the enemy's position at clientTime, while the aim below uses
                // its current Position.
                Vector2 enemyPosition = enemy.FindNearestPosition(clientTime);
                if (enemy.HasStatusEffect(StatusEffectType.Marked) &&
                    Vector2.Distance(enemyPosition, owner.Position) < 8)
                {
                    Vector2 delta = new Vector2(enemy.Position.X - owner.Position.X,
                        enemy.Position.Y - owner.Position.Y);
                    float angle = (float) Math.Atan2(delta.Y, delta.X);

                    // Projectile data is rebuilt for each target, so every arrow gets freshly
                    // computed damage.
                    ProjectileData data = GetProjectileData();
                    owner.Shoot(angle, 1, 0f, data, owner.Position, clientTime);
                }
            }
        }

        public override ProjectileData GetProjectileData()
        {
            ProjectileData data = new ProjectileData()
            {
                spriteOffset = 0,
                lifetime = 560,
                speed = 25f,
                damage = GetDamage(),
                statusEffects = new StatusEffectData[0]
            };

            // Augment 0 is checked first, so with both loaded only the crit damage bonus applies.
            if (augments.Contains(0))
            {
                data.critDamage = 0.05f;
            }
            else if (augments.Contains(1))
            {
                data.critChance = 0.15f;
            }

            return data;
        }

        public override int GetCooldown()
        {
            // Example: 666 with 25 reduction gives (int)(666 - 166.5) = 499. A reduction of 100
            // gives 0.
            return (int) (maxCooldown - maxCooldown * (owner.stats[(int) ModifierTypes.CooldownReduction].Value / 100f));
        }

        public Damage GetDamage()
        {
            Damage damage = new Damage();

            int bowMin = 0;
            int bowMax = 0;
            if (!owner.inventory.items[0].IsEmpty())
            {
                bowMin = owner.inventory.items[0].itemData.projectiles[0].damage.min;
                bowMax = owner.inventory.items[0].itemData.projectiles[0].damage.max;
            }

            // Example: bow 20–30 and agility 50 give 25 + 60 = 85.
            int avg = (int) ((bowMin + bowMax) / 2f) + (int) (owner.stats[(int) ModifierTypes.Agility].Value * 1.2f);

            damage.min = avg;
            damage.max = avg;
            return damage;
        }

        public override void LoadAugment(int id, int rank)
        {
            switch (id)
            {
                case 0:
                    this.maxCooldown = 500;
                    break;
                case 1:
                    this.maxCooldown = 1000;
                    break;
            }

            augments.Add(id);
        }


        public override void Dispose()
        {
        }
    }
}
