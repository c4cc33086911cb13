/*
 * Throws one grenade toward the cursor. When the grenade is destroyed, four flame projectiles
 * spawn at its position, passed a spacing of 90 and a start angle of 0. Use subscribes to each
 * grenade's destruction event, and the handler unsubscribes itself after spawning, so each grenade
 * produces one burst of flames. The grenade deals bow average plus agility damage. Each flame
 * deals 1 damage and carries a status effect chosen by augment: a longer Burned, a Weakened, or
 * the default Burned. Dispose detaches the handler from the latest grenade.
 */
using System;
using Resources.Models;
using Humper.Base;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class ExplosiveGrenade : ShootAbility
    {
        public static int ID = 8;
        /// <summary>
        /// Only the grenade from the latest Use is kept, for Dispose to unsubscribe.
        /// </summary>
        private CharacterProjectile[] projs;

        public ExplosiveGrenade(Character newOwner) : base(1, 0f, newOwner, ExplosiveGrenade.ID)
        {
            projs = new CharacterProjectile[0];
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            Vector2 delta = new Vector2(mouseInput.X - owner.Position.X, mouseInput.Y - owner.Position.Y);
            float angle = (float) Math.Atan2(delta.Y, delta.X);

            ProjectileData data = GetProjectileData();

            // A grenade is always subscribed, regardless of augments, because the flame burst is
            // the default behavior.
            this.projs = owner.Shoot(angle, 1, 0f, data, owner.Position, clientTime);

            for (int i = 0; i < projs.Length; i++)
            {
                projs[i].OnProjectileDestroyed += OnProjectileDestroyed;
            }
        }

        public override ProjectileData GetProjectileData()
        {
            ProjectileData data = new ProjectileData()
            {
                spriteOffset = 0,
                lifetime = 480,
                speed = 12.5f,
                damage = GetDamage(),
                statusEffects = new StatusEffectData[0]
            };

            return data;
        }

        private void OnProjectileDestroyed(object sender, OnProjectileDestroyedEventArgs e)
        {
            CharacterProjectile projectile = (CharacterProjectile) sender;
            // Spawn flames where it died
            ProjectileData data = new ProjectileData()
            {
                spriteOffset = 45,
                lifetime = 400,
                speed = 15f,
                piercing = true,
                damage = new Damage()
                {
                    min = 1,
                    max = 1
                },
            };

            // Augment 0 is checked before augment 1, so with both loaded the flames burn for 6000
            // instead of weakening. Each Burned effect applies a negative flat Health modifier of
            // GetBurnDamage.
            if (augments.Contains(0))
            {
                StatModifierData burnedDmg =
                    new StatModifierData((int) ModifierTypes.Health, -GetBurnDamage(), StatModifierType.Flat);
                StatusEffectData burned =
                    new StatusEffectData(StatusEffectType.Burned, "Burned", new[] {burnedDmg}, 6000,
                        true);

                data.statusEffects = new[] {burned};
            }
            else if (augments.Contains(1))
            {
                // Weakened multiplies the target's Attack by -0.25 for 3000, in place of any burn.
                StatModifierData weakenedData =
                    new StatModifierData((int) ModifierTypes.Attack, -0.25f, StatModifierType.Multi);
                StatusEffectData weakened =
                    new StatusEffectData(StatusEffectType.Weakened, "Weakened",
                        new[] {weakenedData}, 3000);
                    
                data.statusEffects = new[] {weakened};
            }
            else
            {
                // The default burn uses the same damage as augment 0 but lasts 4000 instead of
                // 6000.
                StatModifierData burnedDmg =
                    new StatModifierData((int) ModifierTypes.Health, -GetBurnDamage(), StatModifierType.Flat);
                StatusEffectData burned =
                    new StatusEffectData(StatusEffectType.Burned, "Burned", new[] {burnedDmg}, 4000,
                        true);

                data.statusEffects = new StatusEffectData[] {burned};
            }
            // The spawn point is the grenade's position at owner.lastClientTime, and the flames
            // are stamped with that same time rather than the clientTime of the Use.
            owner.Shoot(0f, 4, 90f, data, projectile.GetPositionAt(owner.lastClientTime), owner.lastClientTime);
            projectile.OnProjectileDestroyed -= OnProjectileDestroyed;
        }

        public override void LoadAugment(int id, int rank)
        {
            augments.Add(id);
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

            if (augments.Contains(0))
            {
                // Example: bow 20–30 and agility 40 give 25 + (int)42 = 67 under augment 0.
                // Otherwise the result is (int)(25 + 80) = 105.
                int avg = (int) ((bowMin + bowMax) / 2f) +
                          (int) (owner.stats[(int) ModifierTypes.Agility].Value * 1.05f);
                damage.min = avg;
                damage.max = avg;
            }
            else
            {
                int avg = (int) ((bowMin + bowMax) / 2f +
                                 owner.stats[(int) ModifierTypes.Agility].Value * 2);
                damage.min = avg;
                damage.max = avg;
            }


            return damage;
        }

        public int GetBurnDamage()
        {
            // Example: agility 40 gives (int)24 + 35 = 59. The result is at least 35 whenever
            // agility is not negative.
            return (int) (owner.stats[(int) ModifierTypes.Agility].Value * 0.6f) + 35;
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
