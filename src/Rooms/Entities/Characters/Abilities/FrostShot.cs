/*
 * Fires a single arrow whose damage depends only on agility, ignoring the bow. On hit it applies a
 * movement effect: Frozen, which sets Movement to -1 for 2000, under augment 0; otherwise Slowed,
 * which multiplies Movement by -0.5 for 3000. LoadAugment only records ids. GetProjectileData
 * reads them on every call, so the effect is chosen fresh for each shot.
 */
using System;
using Humper.Base;
using Resources.Models;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Enemies;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class FrostShot : ShootAbility
    {
        public static int ID = 3;

        public FrostShot(Character newOwner) : base(1, 0f, newOwner, FrostShot.ID)
        {
        }


        public override void LoadAugment(int id, int rank)
        {
            augments.Add(id);
        }

        public override ProjectileData GetProjectileData()
        {
            Damage damage = new Damage()
            {
                min = (int) (owner.stats[(int) ModifierTypes.Agility].Value * 0.25f) + 65,
                max = (int) (owner.stats[(int) ModifierTypes.Agility].Value * 0.25f) + 65
            };


            ProjectileData data = new ProjectileData()
            {
                damage = damage,
                lifetime = 560,
                speed = 12.5f,
                spriteOffset = 270
            };

            // Frozen replaces Slowed rather than adding to it, so each arrow carries exactly one
            // effect.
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
                    new StatusEffectData(StatusEffectType.Slowed, "Slowed", new[] {slowed}, 3000);

                data.statusEffects = new StatusEffectData[] {slowedData};
            }

            return data;
        }

        public override void Dispose()
        {
        }
    }
}
