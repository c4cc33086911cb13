/*
 * Cancels a trade on both sides: the partner is cancelled and sent a TradeCancelPacket, then the
 * owner is cancelled.
 */
using ProtoBuf;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;

namespace Worker.Packets.Client
{
    [ProtoContract]
    public class CancelTradePacket : WorldClientPacket
    {
        public override void Handle(Character owner)
        {
            // Nothing happens unless the owner has a current trade and the partner is still in the
            // room; otherwise neither side is touched.
            if(owner.currentTrade != null && ConnectionManager.Instance.room.characters.ContainsKey(owner.currentTrade.otherId))
            {
                var other = ConnectionManager.Instance.room.characters[owner.currentTrade.otherId];
                other.CancelTrade();
                other.personalPacketsToSend.Add(new TradeCancelPacket());
                owner.CancelTrade();
            }
        }
    }
}
