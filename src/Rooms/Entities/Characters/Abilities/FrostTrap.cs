/*
 * Places a trap projectile with speed 0 and a 5000 lifetime at the owner's position. When the trap
 * is destroyed, twelve slow, piercing frost projectiles spawn at its position, passed a spacing of
 * 30. Each applies Frozen (augment 0) or a 4000 Slowed. Use subscribes to the trap's destruction
 * event, and the handler unsubscribes itself after spawning. Dispose detaches the handler from the
 * latest trap.
 */
using System;
using Resources.Models;
using Humper.Base;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Enemies;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class FrostTrap : ShootAbility
    {
        public static int ID = 7;
        /// <summary>
        /// Holds the trap from the latest Use, for Dispose to unsubscribe.
        /// </summary>
        private CharacterProjectile[] projs;

        public FrostTrap(Character newOwner) : base(1, 0f, newOwner, FrostTrap.ID)
        {
            projs = new CharacterProjectile[0];
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            Vector2 delta = new Vector2(mouseInput.X - owner.Position.X, mouseInput.Y - owner.Position.Y);
            // The trap's speed is 0, so this angle only sets its facing; the trap stays where it
            // was placed.
            float angle = (float) Math.Atan2(delta.Y, delta.X);

            ProjectileData data = GetProjectileData();


            this.projs = owner.Shoot(angle, 1, 0f, data, owner.Position, clientTime);

            for (int i = 0; i < projs.Length; i++)
            {
                projs[i].OnProjectileDestroyed += OnProjectileDestroyed;
            }
        }

        private void OnProjectileDestroyed(object sender, OnProjectileDestroyedEventArgs e)
        {
            CharacterProjectile projectile = (CharacterProjectile) sender;
            ProjectileData data = new ProjectileData()
            {
                spriteOffset = 270,
                lifetime = 1600,
                speed = 2.5f,
                piercing = true,
                damage = new Damage()
                {
                    min = 5,
                    max = 5
                },
            };

            // Frozen sets Movement to -1 for 2000. Otherwise Slowed halves Movement for 4000,
            // which is longer than FrostShot's 3000.
            if (augments.Contains(0))
            {
                StatModifierData frozen = new StatModifierData((int) ModifierTypes.Movement, -1f, StatModifierType.Set);
                StatusEffectData frozenData =
                    new StatusEffectData(StatusEffectType.Frozen, "Frozen", new[] {frozen}, 2000);
                data.statusEffects = new StatusEffectData[] {frozenData};
            }
            else
            {
                StatModifierData slowed =
                    new StatModifierData((int) ModifierTypes.Movement, -0.5f, StatModifierType.Multi);
                StatusEffectData slowedData =
                    new StatusEffectData(StatusEffectType.Slowed, "Slowed", new[] {slowed}, 4000);

                data.statusEffects = new StatusEffectData[] {slowedData};
            }

            // The burst spawns at the trap's position at owner.lastClientTime and is stamped with
            // that time, not the time the trap was placed.
            owner.Shoot(0f, 12, 30f, data, projectile.GetPositionAt(owner.lastClientTime), owner.lastClientTime);
            projectile.OnProjectileDestroyed -= OnProjectileDestroyed;
        }


        public override ProjectileData GetProjectileData()
        {
            Damage damage = new Damage()
            {
                min = 5,
                max = 5
            };

            ProjectileData data = new ProjectileData()
            {
                spriteOffset = 90,
                lifetime = 5000,
                speed = 0f,
                damage = damage,
                statusEffects = new StatusEffectData[0]
            };

            return data;
        }

        public override void LoadAugment(int id, int rank)
        {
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
