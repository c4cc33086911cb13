/*
 * Sends the owner the items of one vault chest along with its index; indexes outside the owner's
 * chest list are ignored with no reply.
 */
using ProtoBuf;
using System;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;

namespace Worker.Packets.Client
{
    [ProtoContract]
    public class RequestVaultPacket : WorldClientPacket
    {
        [ProtoMember(1)]
        public int chestIndex;

        public override void Handle(Character owner)
        {
            if(chestIndex >= 0 && chestIndex < owner.vault.chests.Count)
            {
                owner.personalPacketsToSend.Add(new VaultInfoPacket(owner.vault.chests[chestIndex].items, chestIndex));
            }
        }
    }
}
