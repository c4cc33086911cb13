/*
 * A charge-and-release shield attack driven by state. The first Use sets state to 1 and adds a
 * slow and block-chance source. It subscribes OnBlock to count blocks and queues a PendingAbility
 * 3000 units later. The second Use fires one projectile per block, clamped to
 * minProjectiles..maxProjectiles. It then removes the source, unsubscribes, drops pending if still
 * queued, returns state to 0 and calls Reset. Reset charges cooldown and mana only when state is
 * 0, so the cost lands at release, not at the start of the charge.
 */
using Humper.Base;
using Resources.Models;
using System;
using System.Collections.Generic;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters.Stats;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class ShieldSlam : ShootAbility
    {
        public static int ID = 21;

        private int blockedCount;
        private PendingAbility pending;
        /// <summary>
        /// These bound the shot count; LoadAugment raises the maximum to 8 with augment 1, or fixes
        /// both at 3 with augment 2.
        /// </summary>
        private int minProjectiles = 1;
        private int maxProjectiles = 5;
        /// <summary>
        /// 0 is idle and 1 is charging.
        /// </summary>
        private int state = 0;

        public ShieldSlam(Character newOwner) : base(1, 0f, newOwner, ID) { }

        public override ProjectileData GetProjectileData()
        {
            ProjectileData projectileData = new ProjectileData();

            projectileData.spriteOffset = 90;
            projectileData.lifetime = 240;
            projectileData.speed = 12.5f;
            projectileData.damage = GetDamage();
            projectileData.statusEffects = new StatusEffectData[0];

            // Without augment 2, shots stun for 2000 units with a -1 Percentage Damage modifier.
            // With augment 2 and augment 1, lifetime drops to 8. With augment 2 alone, critChance
            // becomes 0.4.
            if (!augments.Contains(2))
            {
                StatModifierData stun = new StatModifierData((int)StatId.Damage, -1f, StatModifierType.Percentage);
                StatusEffectData bulwarkStunEffect = new StatusEffectData(StatusEffectType.Stunning, "Stunned", new StatModifierData[] { stun }, 2000L);
                projectileData.statusEffects = new StatusEffectData[] { bulwarkStunEffect };
            }
            else if(augments.Contains(1))
            {
                projectileData.lifetime = 8;
            }
            else
            {
                projectileData.critChance = 0.4f;
            }

            return projectileData;
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            if (state == 0)
            {
                state = 1;
                blockedCount = 0;
                StatModifierData slowCharge = new StatModifierData((int)StatId.Speed, -0.15f, StatModifierType.Multiplicative);
                StatModifierData chargeBlockChance = new StatModifierData((int)StatId.BlockChance, 35f, StatModifierType.Additive);

                // The modifiers are registered under this ability as their source key, which
                // RemoveSource(this) uses at release.
                owner.AddSource(new StatModifierData[] { slowCharge, chargeBlockChance }, this);
                owner.OnBlock += OnBlock;

                if (augments.Contains(0))
                {
                    // Augment 0 marks the owner for 5000 units with no stat modifiers.
                    owner.AddStatusEffect(StatusEffectType.Marked, "Marked", new StatModifierData[0], false, clientTime + 5000L);
                }

                pending = new PendingAbility(this, clientTime + 3000L);
                owner.abilitiesToProcess.Add(pending);
            }
            else if(state == 1)
            {
                Vector2 diff = new Vector2(mouseInput.X - owner.Position.X, mouseInput.Y - owner.Position.Y);
                float angle = (float)System.Math.Atan2(diff.Y, diff.X);
                // For example, 0 blocks fire 1 projectile, 3 blocks fire 3, and 7 blocks fire 5,
                // or 7 when augment 1 raises the cap to 8. With augment 2 the count stays at 3.
                int numProjectiles = minProjectiles;

                if (!augments.Contains(2))
                {
                    if (blockedCount > 0)
                    {
                        numProjectiles = blockedCount;
                    }

                    if (numProjectiles > maxProjectiles)
                    {
                        numProjectiles = maxProjectiles;
                    }
                }

                ProjectileData projectileData = GetProjectileData();

                owner.Shoot(angle, numProjectiles, 20f, projectileData, owner.Position, clientTime);
                owner.RemoveSource(this);
                owner.OnBlock -= OnBlock;

                // The pending may already be gone if this release came from processing it, hence
                // the check.
                if (owner.abilitiesToProcess.Contains(pending))
                {
                    owner.abilitiesToProcess.Remove(pending);
                }

                state = 0;
                // State must be 0 before this call, or Reset's guard would skip the cooldown and
                // mana charge.
                Reset();
            }
        }

        public override void Reset()
        {
            if(state == 0)
            {
                // This uses abilityData.cooldown directly, reduced by CooldownReduction as a
                // percentage.
                endTime = (long)(owner.lastClientTime + abilityData.cooldown - (abilityData.cooldown * (owner.stats[(int)StatId.CooldownReduction].Value / 100f)));
                owner.stats[(int)StatId.MP].AddModifier(new StatModifier(-abilityData.manaCost, StatModifierType.Additive));
            }            
        }

        private void OnBlock(object sender, OnProjectileDestroyedEventArgs e)
        {
            blockedCount++;
        }

        public Damage GetDamage()
        {
            Damage damage = new Damage();

            if (augments.Contains(1))
            {
                // For example, stats[2] of 50 and stats[10] of 40 give 22 + 10 = 32 with augment
                // 1, and 30 + 12 = 42 otherwise.
                int value = (int)((owner.stats[2].Value * 0.45f) + (owner.stats[10].Value * 0.25f));

                damage.min = value;
                damage.max = value;
            }
            else
            {
                int value = (int)((owner.stats[2].Value * 0.6f) + (owner.stats[10].Value * 0.3f));

                damage.min = value;
                damage.max = value;
            }

            return damage;
        }

        public override void LoadAugment(int id, int rank)
        {
            switch (id)
            {
                // Augment 0 needs no setup; its Marked effect is applied in Use.
                case 0:
                    break;
                case 1:
                    maxProjectiles = 8;
                    break;
                case 2:
                    minProjectiles = 3;
                    maxProjectiles = 3;
                    break;
            }

            augments.Add(id);
        }

        public override void Dispose() {

            if (state == 1)
            {
                owner.OnBlock -= OnBlock;
            }
        }
    }
}
