/*
 * Fires a single delayed arrow. The first Use queues a PendingAbility at clientTime + 2000, and
 * the next Use shoots, with waited alternating between the two. Direct damage scales from the
 * bow's max damage and the Attack stat rather than agility. The base crit chance is 0.4. Augment 0
 * replaces crit chance with extra crit damage. Augment 1 adds Bleeding sized by GetBleedDamage and
 * lowers crit damage.
 */
using System;
using Resources.Models;
using Humper.Base;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class SniperShot : ShootAbility
    {
        public static int ID = 12;
        /// <summary>
        /// Base crit chance. Augment 0 sets it to 0.
        /// </summary>
        private float critChance = 0.4f;
        private float critDamage;
        /// <summary>
        /// There is no option to skip the delay here, so every shot takes two Use calls.
        /// </summary>
        private bool waited;

        public SniperShot(Character newOwner) : base(1, 0f, newOwner, SniperShot.ID)
        {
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
                statusEffects = new StatusEffectData[0]
            };

            if (augments.Contains(1))
            {
                StatModifierData bleedDmg =
                    new StatModifierData((int) ModifierTypes.Health, -GetBleedDamage(), StatModifierType.Flat);
                StatusEffectData bleed =
                    new StatusEffectData(StatusEffectType.Bleeding, "Bleeding", new[] {bleedDmg},
                        4000,
                        true);
                data.statusEffects = new[] {bleed};
            }

            return data;
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            if (!waited)
            {
                // Queues this ability for clientTime + 2000. The next Use takes the else branch
                // and fires.
                owner.abilitiesToProcess.Add(new PendingAbility(this, clientTime + 2000));
                waited = true;
            }
            else
            {
                Vector2 delta = new Vector2(mouseInput.X - owner.Position.X, mouseInput.Y - owner.Position.Y);
                float angle = (float) Math.Atan2(delta.Y, delta.X);
                ProjectileData data = GetProjectileData();
                owner.Shoot(angle, 1, 0f, data, owner.Position, clientTime);
                waited = false;
            }
        }

        public Damage GetDamage()
        {
            Damage damage = new Damage();

            int bowMax = 0;
            if (!owner.inventory.items[0].IsEmpty())
            {
                bowMax = owner.inventory.items[0].itemData.projectiles[0].damage.max;
            }

            // Example: bow max 40 and Attack 10 give 40 - 8 + 30 = 62. With an empty first slot
            // the result is -8 + 3 × Attack.
            int avg = bowMax - 8 + (int) (owner.stats[(int) ModifierTypes.Attack].Value * 3);
            damage.min = avg;
            damage.max = avg;

            return damage;
        }

        public int GetBleedDamage()
        {
            int damage = 0;

            int bowMin = 0;
            int bowMax = 0;
            if (!owner.inventory.items[0].IsEmpty())
            {
                bowMin = owner.inventory.items[0].itemData.projectiles[0].damage.min;
                bowMax = owner.inventory.items[0].itemData.projectiles[0].damage.max;
            }

            // Example: bow 20–30 and agility 40 give (int)(25 + 18) = 43 per Bleeding modifier.
            damage = (int) ((bowMin + bowMax) / 2f + owner.stats[(int) ModifierTypes.Agility].Value * 0.45f);

            return damage;
        }

        public override void LoadAugment(int id, int rank)
        {
            switch (id)
            {
                // Cases 0 and 1 both write critDamage, so when both are loaded the later
                // LoadAugment call decides its value.
                case 0:
                    critChance = 0;
                    critDamage = 0.75f;
                    break;
                case 1:
                    critDamage = -0.4f;
                    break;
            }

            augments.Add(id);
        }


        public override void Dispose()
        {
        }
    }
}
