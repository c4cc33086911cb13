/*
 * Reports that the owner was hit; the client time is recorded first, then passed with the
 * projectile id to the owner's Hit.
 */
using ProtoBuf;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;

namespace Worker.Packets.Client
{
    [ProtoContract]
    public class PlayerHitPacket : WorldClientPacket
    {
        [ProtoMember(1)]
        public int projId;
        [ProtoMember(2)]
        public long clientTime;

        public override void Handle(Character owner)
        {
            owner.lastClientTime = clientTime;
            owner.Hit(this.projId, clientTime);
        }
    }
}
