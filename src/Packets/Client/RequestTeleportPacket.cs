/*
 * Asks to teleport to an entity; the packet carries no time, so TryTeleport gets the owner's last
 * recorded client time.
 */
using ProtoBuf;
using Worker.Rooms.Entities.Characters;

namespace Worker.Packets.Client
{
    [ProtoContract]
    public class RequestTeleportPacket : WorldClientPacket
    {
        [ProtoMember(1)]
        public int entityId;

        public override void Handle(Character owner)
        {
            owner.TryTeleport(entityId, owner.lastClientTime);
        }
    }
}
