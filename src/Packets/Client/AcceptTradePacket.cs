/*
 * Client packet with no fields of its own; handling only calls the owner's AcceptTrade.
 */
using ProtoBuf;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;

namespace Worker.Packets.Client
{
    [ProtoContract]
    public class AcceptTradePacket : WorldClientPacket
    {
        public override void Handle(Character owner)
        {
            owner.AcceptTrade();
        }
    }
}
