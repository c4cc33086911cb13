/*
 * Server packet carrying one vault chest's items with the chest index, so the client knows which
 * chest they fill; tagged VaultInfo by its constructor.
 */
using Database.Models;
using ProtoBuf;

namespace Worker.Packets.Server
{
    [ProtoContract]
    public class VaultInfoPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public DbItem[] vault;
        [ProtoMember(2)]
        public int index;

        public VaultInfoPacket(DbItem[] newVault, int newIndex)
        {
            vault = newVault;
            index = newIndex;
            tag = WorldServerPacketTag.VaultInfo;
        }
    }
}
