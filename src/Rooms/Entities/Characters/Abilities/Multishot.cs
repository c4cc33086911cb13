/*
 * Fires a spread of arrows toward the cursor, four by default, after a delay. The first Use queues
 * a PendingAbility at clientTime + 750 and sets waited; the next Use shoots and clears it. Augment
 * 3 removes the delay and one arrow. Augment 1 adds two arrows but lowers the agility scaling.
 * Augment 0 makes arrows pierce at lower crit chance, and augment 2 trades crit damage for crit
 * chance.
 */
using System;
using Resources.Models;
using Humper.Base;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class Multishot : ShootAbility
    {
        public static int ID = 14;
        private float critChance;
        private float critDamage;
        /// <summary>
        /// False under augment 3, which makes every Use shoot immediately.
        /// </summary>
        private bool shouldWait;
        /// <summary>
        /// Tracks which half of the two-call cycle comes next.
        /// </summary>
        private bool waited;

        public Multishot(Character newOwner) : base(4, 20f, newOwner, Multishot.ID)
        {
            shouldWait = true;
        }


        public override ProjectileData GetProjectileData()
        {
            ProjectileData data = new ProjectileData()
            {
                spriteOffset = 270,
                lifetime = 560,
                speed = 12.5f,
                damage = GetDamage(),
                critChance = critChance,
                critDamage = critDamage,
            };

            if (augments.Contains(0))
            {
                data.piercing = true;
            }

            data.statusEffects = new StatusEffectData[0];

            return data;
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            if (!waited && shouldWait)
            {
                // Queues this ability for clientTime + 750. The next Use takes the else branch and
                // fires.
                owner.abilitiesToProcess.Add(new PendingAbility(this, clientTime + 750));
                waited = true;
            }
            else
            {
                Vector2 delta = new Vector2(mouseInput.X - owner.Position.X, mouseInput.Y - owner.Position.Y);
                float angle = (float) Math.Atan2(delta.Y, delta.X);
                ProjectileData data = GetProjectileData();
                // Spacing is fixed at 20 here, while the arrow count follows num.
                owner.Shoot(angle, num, 20f, data, owner.Position, clientTime);
                waited = false;
            }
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

            if (augments.Contains(1))
            {
                // Example: bow 20–30 and agility 50 give 25 + 20 = 45 per arrow under augment 1.
                // Otherwise each arrow deals 25 + 35 = 60.
                int avg = (int) ((bowMin + bowMax) / 2f) + (int) (owner.stats[(int) ModifierTypes.Agility].Value * 0.4f);
                damage.min = avg;
                damage.max = avg;
            }
            else
            {
                int avg = (int) ((bowMin + bowMax) / 2f) + (int) (owner.stats[(int) ModifierTypes.Agility].Value * 0.7f);
                damage.min = avg;
                damage.max = avg;
            }

            return damage;
        }

        public override void LoadAugment(int id, int rank)
        {
            switch (id)
            {
                case 0:
                    // Paired with piercing in GetProjectileData. Under augment 0 the arrows pierce
                    // but carry -0.2 crit chance.
                    this.critChance = -0.2f;
                    break;
                case 1:
                    // num accumulates across augments. Augments 1 and 3 together give 4 + 2 - 1 =
                    // 5 arrows.
                    num += 2;
                    break;
                case 2:
                    this.critChance = 0.25f;
                    this.critDamage = -0.3f;
                    break;
                case 3:
                    this.shouldWait = false;
                    // Dropping the delay also drops one arrow.
                    num--;
                    break;
            }

            augments.Add(id);
        }


        public override void Dispose()
        {
        }
    }
}
