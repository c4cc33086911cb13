/*
 * Server packet carrying an integer array of enemies, tagged NodeInfo by its constructor.
 */
using ProtoBuf;

namespace Worker.Packets.Server
{
    [ProtoContract]
    public class NodeInfoPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int[] enemies;
        
        public NodeInfoPacket(int[] newEnemies)
        {
            enemies = newEnemies;
            tag = WorldServerPacketTag.NodeInfo;
        }
    }
}
