/*
 * Server packet carrying a position to teleport to, tagged Teleport by its constructor.
 */
using Database.Models;
using Humper.Base;
using ProtoBuf;

namespace Worker.Packets.Server
{
    [ProtoContract]
    public class TeleportPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public Vector2 position;

        public TeleportPacket(Vector2 newPos)
        {
            position = newPos;
            tag = WorldServerPacketTag.Teleport;
        }
    }
}
