/*
 * Server packet carrying an array of database items as equipment; the constructor stores it and
 * sets the AllyInfo tag.
 */
using Database.Models;
using ProtoBuf;

namespace Worker.Packets.Server
{
    [ProtoContract]
    public class AllyInfoPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public DbItem []equipment;

        public AllyInfoPacket(DbItem[] newEquipment)
        {
            equipment = newEquipment;
            tag = WorldServerPacketTag.AllyInfo;
        }
    }
}
