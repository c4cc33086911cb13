/*
 * Server packet setting one stat on an entity: the entity id, the stat's index and its base value,
 * all stored by the constructor, which also sets the Stats tag.
 */
using Database.Models;
using ProtoBuf;

namespace Worker.Packets.Server
{
    [ProtoContract]
    public class StatsPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int entityId;
        [ProtoMember(2)]
        public int index;
        [ProtoMember(3)]
        public int baseValue;

        public StatsPacket(int newEntityId, int newIndex, int newBaseValue)
        {
            entityId = newEntityId;
            index = newIndex;
            baseValue = newBaseValue;
            tag = WorldServerPacketTag.Stats;
        }
    }
}
