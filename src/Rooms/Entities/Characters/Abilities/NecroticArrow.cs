/*
 * Fires a single arrow that deals only 1 direct damage; its real damage comes from two status
 * effects. Poisoned is a negative flat Health modifier sized by GetPoisonDamage and lasts 5000.
 * Siphoned is a flat -20 DmgTaken. Augment 0 lowers the poison's agility scaling (1.05 instead of
 * 2.2) and extends Siphoned from 5000 to 9000. EtherealBlast's augment 1 checks for the Siphoned
 * status applied here.
 */
using System;
using Humper.Base;
using Resources.Models;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Enemies;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class NecroticArrow : ShootAbility
    {
        public static int ID = 5;

        public NecroticArrow(Character newOwner) : base(1, 0f, newOwner, NecroticArrow.ID)
        {
        }

        public override ProjectileData GetProjectileData()
        {
            // Direct hit damage is fixed at 1; the status effects carry the real damage.
            Damage damage = new Damage()
            {
                min = 1,
                max = 1
            };

            ProjectileData data = new ProjectileData()
            {
                damage = damage,
                lifetime = 560,
                speed = 12.5f,
                spriteOffset = 270
            };

            // The two branches differ only in Siphoned's duration; poison damage differs inside
            // GetPoisonDamage.
            if (augments.Contains(0))
            {
                StatModifierData poisonDmg =
                    new StatModifierData((int) ModifierTypes.Health, -GetPoisonDamage(), StatModifierType.Flat);
                StatusEffectData poison =
                    new StatusEffectData(StatusEffectType.Poisoned, "Poisoned", new[] {poisonDmg},
                        5000,
                        true);

                StatModifierData siphonedData = new StatModifierData((int) ModifierTypes.DmgTaken, -20f,
                    StatModifierType.Flat);
                StatusEffectData siphoned = new StatusEffectData(StatusEffectType.Siphoned,
                    "Siphoned", new[] {siphonedData}, 9000);
                data.statusEffects = new[] {poison, siphoned};
            }
            else
            {
                StatModifierData poisonDmg =
                    new StatModifierData((int) ModifierTypes.Health, -GetPoisonDamage(), StatModifierType.Flat);
                StatusEffectData poison =
                    new StatusEffectData(StatusEffectType.Poisoned, "Poisoned", new[] {poisonDmg},
                        5000,
                        true);

                StatModifierData siphonedData =
                    new StatModifierData((int) ModifierTypes.DmgTaken, -20f, StatModifierType.Flat);
                StatusEffectData siphoned = new StatusEffectData(StatusEffectType.Siphoned,
                    "Siphoned", new[] {siphonedData}, 5000);
                data.statusEffects = new[] {poison, siphoned};
            }


            return data;
        }

        public int GetPoisonDamage()
        {
            int dmg = 0;
            int bowMin = 0;
            int bowMax = 0;
            if (!owner.inventory.items[0].IsEmpty())
            {
                bowMin = owner.inventory.items[0].itemData.projectiles[0].damage.min;
                bowMax = owner.inventory.items[0].itemData.projectiles[0].damage.max;
            }

            if (augments.Contains(0))
                dmg = (int) ((bowMin + bowMax) / 2f + owner.stats[(int) ModifierTypes.Agility].Value * 1.05f);
            else
                dmg = (int) ((bowMin + bowMax) / 2f + owner.stats[(int) ModifierTypes.Agility].Value * 2.2f);


            return dmg;
        }

        public override void Dispose()
        {
        }

        public override void LoadAugment(int id, int rank)
        {
            augments.Add(id);
        }
    }
}
