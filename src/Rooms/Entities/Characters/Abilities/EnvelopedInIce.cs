/*
 * Applies a timed self-buff to the caster. Use builds three stat modifiers: Mana and ManaRegen are
 * overridden to -1, and AttackSpeed is raised by 15. It hands them to owner.AddStatusEffect as one
 * ATTACK_SPEED_BUFF that ends 6000 past clientTime. With the CRYOSTASIS augment loaded, a Defense
 * multiplier of 0.2 joins the set, and GetManaCost rises from 70 to 120.
 */
using Resources.Models;
using System;
using System.Linq;
using static Worker.Rooms.Entities.Characters.Stats.BaseStat;
using Humper.Responses;
using Humper;
using Humper.Base;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Projectiles;
using Worker.Rooms.Entities.Enemies;

using BaseStat = Resources.Models.StatId;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class EnvelopedInIce : Ability
    {
        public static int ID = 30;

        public const int CRYOSTASIS = 0;

        public EnvelopedInIce(Character newOwner) : base(newOwner, ID)
        {
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            StatModifierData mana = new StatModifierData((int)BaseStat.Mana, -1.0f, StatModifierType.Override);
            StatModifierData manaRegen = new StatModifierData((int)BaseStat.ManaRegen, -1.0f, StatModifierType.Override);
            StatModifierData attackSpeed = new StatModifierData((int)BaseStat.AttackSpeed, 15.00f);

            // Augments change only which modifier array is passed; the buff name, type and end
            // time are the same in both branches.
            if (augments.Contains(CRYOSTASIS))
            {
                StatModifierData defense = new StatModifierData((int)BaseStat.Defense, 0.20f, StatModifierType.Multiply);
                owner.AddStatusEffect(StatusEffectType.ATTACK_SPEED_BUFF, "Enveloped In Ice", new StatModifierData[] { mana, manaRegen, attackSpeed, defense}, false, clientTime + 6000);
            }
            else
            {
                owner.AddStatusEffect(StatusEffectType.ATTACK_SPEED_BUFF, "Enveloped In Ice", new StatModifierData[] { mana, manaRegen, attackSpeed }, false, clientTime + 6000);

            }
        }

        public override int GetManaCost()
        {
            if (augments.Contains(CRYOSTASIS))
            {
                return 120;
            }
            return 70;
        }

        /// <summary>
        /// Rank is ignored; only the id is stored, and Use and GetManaCost read it back.
        /// </summary>
        public override void LoadAugment(int id, int rank)
        {
            augments.Add(id);
        }

        public override void Dispose()
        {
        }
    }
}
