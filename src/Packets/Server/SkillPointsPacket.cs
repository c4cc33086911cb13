/*
 * Server packet carrying a single skill point count, tagged SkillPoints by its constructor.
 */
using Database.Models;
using ProtoBuf;

namespace Worker.Packets.Server
{
    [ProtoContract]
    public class SkillPointsPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int skillPoints;

        public SkillPointsPacket(int newSkillPoints)
        {
            skillPoints = newSkillPoints;
            tag = WorldServerPacketTag.SkillPoints;
        }
    }
}
