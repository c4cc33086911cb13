/*
 * Changes one slot of the owner's trade offer and tells the partner which slot changed, provided a
 * trade is open and the partner is still in the room.
 */
using ProtoBuf;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;

namespace Worker.Packets.Client
{
    [ProtoContract]
    public class UpdateTradePacket : WorldClientPacket
    {
        [ProtoMember(1)]
        public int slot;

        public override void Handle(Character owner)
        {
            if(owner.currentTrade != null && ConnectionManager.Instance.room.characters.ContainsKey(owner.currentTrade.otherId))
            {
                // Any update clears the owner's ready state first, even when the slot then proves
                // out of range.
                if(owner.currentTrade.ready)
                {
                    owner.currentTrade.UnReady();
                }
                // Only slots 0 to 15 are applied and forwarded.
                if(slot > -1 && slot < 16)
                {
                    owner.currentTrade.SetOffer(slot);
                    ConnectionManager.Instance.room.characters[owner.currentTrade.otherId].personalPacketsToSend
                        .Add(new TradeUpdatePacket(slot));
                }
            }
        }
    }
}
