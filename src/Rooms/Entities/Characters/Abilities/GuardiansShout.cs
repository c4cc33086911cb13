/*
 * Buffs every player within 5 units of the caster, including the caster. With no augment 1, each
 * gets a multiplicative Defense Armored effect for 3000 units. Augment 0 adds Berserk, augment 1
 * swaps the default Armored for a flat +70 Defense for 2500, and augment 2 adds block chance set
 * by rank. In the augment branches the caster gets the effect directly with clientTime expiry.
 * Other players only get a StatusEffectPacket queued on personalPacketsToSend, with an expiry
 * taken from the room clock.
 */
using Humper.Base;
using Resources.Models;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters.Stats;
using Worker.Rooms.Entities.Enemies;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class GuardiansShout : Ability
    {
        public static int ID = 17;

        /// <summary>
        /// Filled from the rank table in LoadAugment; it stays 0 unless augment 2 is loaded.
        /// </summary>
        private int bonusBlock;

        public GuardiansShout(Character newOwner) : base(newOwner, ID) { }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            // The query box is 10 by 10 around the caster; the 5-unit distance check trims it to
            // a circle.
            foreach (var other in ConnectionManager.Instance.room.world.Find(new RectangleF(owner.Position.X - 5f, owner.Position.Y - 5f, 10f, 10f), CollisionTag.Player))
            {
                // Distance runs from the centre of the other player's collision box to the
                // caster's position.
                var distance = Vector2.Distance(other.Bounds.Center, owner.Position);

                if (distance < 5f)
                {
                    // The query is filtered by CollisionTag.Player, so each hit's Data is cast to
                    // Character.
                    var otherCharacter = (Character)other.Data;

                    if (augments.Contains(0))
                    {
                        // Berserk multiplies Damage by 0.3 for 2500 units.
                        StatModifierData berserk = new StatModifierData((int)StatId.Damage, 0.3f, StatModifierType.Multiplicative);

                        if (otherCharacter.entityId == owner.entityId)
                        {
                            otherCharacter.AddStatusEffect(StatusEffectType.Buff, "Berserk", new StatModifierData[] { berserk }, false, clientTime + 2500L);
                        }
                        else
                        {
                            otherCharacter.personalPacketsToSend.Add(new StatusEffectPacket(otherCharacter.entityId, StatusEffectType.Buff, "Berserk", new StatModifierData[] { berserk }, false, ConnectionManager.Instance.room.clock.Time + 2500L));
                        }
                    }

                    // Augment 1 replaces the default Armored in the else branch rather than adding
                    // to it.
                    if (augments.Contains(1))
                    {
                        StatModifierData armored = new StatModifierData((int)StatId.Defense, 70f, StatModifierType.Additive);

                        if (otherCharacter.entityId == owner.entityId)
                        {
                            otherCharacter.AddStatusEffect(StatusEffectType.Armored, "Armored", new StatModifierData[] { armored }, false, clientTime + 2500L);
                        }
                        else
                        {
                            otherCharacter.personalPacketsToSend.Add(new StatusEffectPacket(otherCharacter.entityId, StatusEffectType.Armored, "Armored", new StatModifierData[] { armored }, false, ConnectionManager.Instance.room.clock.Time + 2500L));
                        }
                    }
                    else
                    {
                        StatModifierData armored = new StatModifierData((int)StatId.Defense, 0.2f, StatModifierType.Multiplicative);

                        // Unlike the augmented branches, this one adds the effect on the server
                        // for every player and also sends a packet to players other than the
                        // caster; their expiry uses the room clock, as in the packet.
                        otherCharacter.AddStatusEffect(StatusEffectType.Armored, "Armored", new StatModifierData[] { armored }, false, (otherCharacter.entityId == owner.entityId ? clientTime : ConnectionManager.Instance.room.clock.Time) + 3000L);
                        if (otherCharacter.entityId != owner.entityId)
                        {
                            otherCharacter.personalPacketsToSend.Add(new StatusEffectPacket(otherCharacter.entityId, StatusEffectType.Armored, "Armored", new StatModifierData[] { armored }, false, ConnectionManager.Instance.room.clock.Time + 3000L));
                        }
                    }

                    if (augments.Contains(2))
                    {
                        // The int bonusBlock becomes an additive BlockChance modifier lasting 4000
                        // units.
                        StatModifierData defending = new StatModifierData((int)StatId.BlockChance, bonusBlock, StatModifierType.Additive);

                        if (otherCharacter.entityId == owner.entityId)
                        {
                            otherCharacter.AddStatusEffect(StatusEffectType.Armored, "Defending", new StatModifierData[] { defending }, false, clientTime + 4000L);
                        }
                        else
                        {
                            otherCharacter.personalPacketsToSend.Add(new StatusEffectPacket(otherCharacter.entityId, StatusEffectType.Armored, "Defending", new StatModifierData[] { defending }, false, ConnectionManager.Instance.room.clock.Time + 4000L));
                        }
                    }
                }
            }            
        }

        public override void LoadAugment(int id, int rank)
        {
            switch (id)
            {
                case 2:
                    // The rank indexes this table, so rank 2 gives 8. Any rank outside 0 to 4
                    // throws IndexOutOfRangeException.
                    int[] values = { 6, 7, 8, 9, 10 };
                    bonusBlock = values[rank];
                    break;
            }

            // Every id is recorded, including ids with no case above.
            augments.Add(id);
        }

        public override void Dispose() { }
    }
}
