/*
 * Grants a cast-speed buff around the caster. Use finds Player boxes in a 7-by-7 square around the
 * owner and keeps those whose box centre lies within 3.5 units. Each other player gets a
 * CAST_SPEED_BUFF that adds 10 CooldownReduction until 4000 past clientTime, applied directly and
 * sent nearby as a matching StatusEffectPacket. The owner then receives the same buff, plus an
 * extra regen multiplier when ENLIGHTENMENT or VITOLOGY is loaded.
 */
using Humper.Base;
using Resources.Models;
using System;
using System.Linq;
using System.Text;
using Worker.Packets.Server;
using static Worker.Rooms.Entities.Characters.Stats.BaseStat;

using BaseStat = Resources.Models.StatId;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class RuneOfTheFey : Ability
    {
        public static int ID = 35;

        public const int ENLIGHTENMENT = 0;
        public const int VITOLOGY = 1;

        public RuneOfTheFey(Character newOwner) : base(newOwner, ID)
        {
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            StatModifierData castspeed = new StatModifierData((int)BaseStat.CooldownReduction, 10, StatModifierType.Add);
            foreach (Humper.IBox found in ConnectionManager.Instance.room.world.Find(new RectangleF(owner.Position.X - 3.5f, owner.Position.Y - 3.5f, 7, 7), (CollisionTag)CollisionTags.Player))
            {
                // Players are measured from the centre of their collision box rather than from a
                // predicted position.
                if (Vector2.Distance(found.Bounds.Center, owner.Position) < 3.5f)
                {
                    Character character = (Character)found.Data;                

                    // The owner's own box is found too; it is skipped here and buffed separately
                    // below.
                    if (!(character.entityId == owner.entityId))
                    {
                        character.AddStatusEffect(StatusEffectType.CAST_SPEED_BUFF, "Rune of the Fey", new StatModifierData[] { castspeed }, false, clientTime + 4000);
                        StatusEffectPacket statusPacket = new StatusEffectPacket(character.entityId, StatusEffectType.CAST_SPEED_BUFF, "Rune of the Fey", 
                            new StatModifierData[] { castspeed }, false , clientTime + 4000);
                        ConnectionManager.Instance.room.AddPacketNearby(statusPacket, character.Position);
                    }                    
                }
            }

            // ENLIGHTENMENT is checked first, so with both loaded only its ManaRegen multiplier of
            // 0.5 applies; VITOLOGY's multiplier is 0.75 on HealthRegen.
            if (augments.Contains(ENLIGHTENMENT))
            {
                StatModifierData manaregen = new StatModifierData((int)BaseStat.ManaRegen, .5f, StatModifierType.Multiply);
                owner.AddStatusEffect(StatusEffectType.CAST_SPEED_BUFF, "Rune of the Fey", new StatModifierData[] { castspeed, manaregen }, false, clientTime + 4000);
            }
            else if(augments.Contains(VITOLOGY))
            {
                StatModifierData healthregen = new StatModifierData((int)BaseStat.HealthRegen, .75f, StatModifierType.Multiply);
                owner.AddStatusEffect(StatusEffectType.CAST_SPEED_BUFF, "Rune of the Fey", new StatModifierData[] { castspeed, healthregen }, false, clientTime + 4000);
            }
            else
            {
                // No StatusEffectPacket is queued for the owner in any branch.
                owner.AddStatusEffect(StatusEffectType.CAST_SPEED_BUFF, "Rune of the Fey", new StatModifierData[] { castspeed }, false, clientTime + 4000);
            }
        }

        public override int GetManaCost()
        {
            // ENLIGHTENMENT lowers the cost from 70 to 40.
            if (augments.Contains(ENLIGHTENMENT))
            {
                return 40;
            }
            return 70;
        }

        public override void LoadAugment(int id, int rank)
        {
            augments.Add(id);
        }

        public override void Dispose()
        {
        }
    }
}
