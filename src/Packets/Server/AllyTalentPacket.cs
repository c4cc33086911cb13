/*
 * Server packet pairing an entity id with talents keyed by string; the constructor stores both and
 * sets the AllyTalent tag.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Worker.Packets.Server
{
    [ProtoContract]
    public class AllyTalentPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int entityId;
        [ProtoMember(2)]
        public Dictionary<string, int> talents;

        public AllyTalentPacket(int newEntityId, Dictionary<string, int> newTalents)
        {
            entityId = newEntityId;
            talents = newTalents;
            tag = WorldServerPacketTag.AllyTalent;
        }
    }
}
