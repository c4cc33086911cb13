/*
 * Applies a batch of client inputs. The newest input becomes the owner's lastInput, and each
 * requested ability that passes CanUse is used, reset and, unless its id is 0, broadcast to the
 * room as an AbilityPacket.
 */
using ProtoBuf;
using Worker.Packets.Server;
using System;
using Humper.Base;
using Worker.Rooms.Entities.Characters;

namespace Worker.Packets.Client
{
    [ProtoContract]
    public class InputPacket : WorldClientPacket
    {
        [ProtoMember(1)]
        public Tuple<Vector2, Vector2>[] inputs;
        [ProtoMember(2)]
        public Tuple<int, long>[] abilities;

        public override void Handle(Character owner)
        {
            // Empty arrays arrive as null; each ability is used with the input of its index.
            if (inputs == null) return;
            // Only the final element of the batch is kept as lastInput.
            owner.lastInput = inputs[inputs.Length - 1];
            // The loop stops at the shorter array, so with 3 inputs and 5 abilities only entries 0
            // to 2 are tried.
            for(int i = 0; abilities != null && i < abilities.Length && i < inputs.Length; i++)
            {
                // Each entry's time overwrites lastClientTime even if the ability is then
                // rejected, so after the loop it holds the last tried entry's time.
                owner.lastClientTime = abilities[i].Item2;
                if(owner.abilities.ContainsKey(abilities[i].Item1) && owner.abilities[abilities[i].Item1].CanUse())
                {
                    var ability = owner.abilities[abilities[i].Item1];
                    ability.Use(inputs[i].Item1, inputs[i].Item2, abilities[i].Item2);
                    ability.Reset();
                    // Ability id 0 is used locally but never broadcast.
                    if(abilities[i].Item1 != 0)
                    {
                        var packet = new AbilityPacket(owner.entityId, abilities[i].Item1, inputs[i].Item1, inputs[i].Item2);
                        ConnectionManager.Instance.room.AddPacket(packet);
                    }
                }
                else if(owner.abilities.ContainsKey(abilities[i].Item1))
                {
                    // Known but unusable abilities are logged with timing and mana details; ids
                    // the owner lacks are skipped silently.
                    Console.WriteLine("Can't use " + owner.abilities[abilities[i].Item1].abilityData.name + "\n" +
                        "Client time: " + owner.lastClientTime + "\nNext ability time: " + 
                        owner.abilities[abilities[i].Item1].endTime + "\nCurrent Mana: " +
                        owner.stats[18].Value + "\nRequired Mana: " + 
                        owner.abilities[abilities[i].Item1].GetManaCost());
                }
            }
        }
    }
}
