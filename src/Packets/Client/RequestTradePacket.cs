/*
 * Starts or requests a trade by username. The name is matched ignoring case against every
 * character in the room; a null or empty name or no match sends the owner a red chat notice. If
 * the target already sent the owner a request, both sides start trading at once, otherwise the
 * owner's request is added to the target.
 */
using ProtoBuf;
using System.Linq;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;

namespace Worker.Packets.Client
{
    [ProtoContract]
    public class RequestTradePacket : WorldClientPacket
    {
        [ProtoMember(1)]
        public string username;

        public override void Handle(Character owner)
        {
            if (username == null || username.Length < 1)
            {
                // An empty name yields the message with a blank where the name goes; null gets the
                // shorter message.
                if (username != null)
                {
                    owner.personalPacketsToSend.Add(new ChatInfoPacket("Player " + username + " not found.", 255, 0, 0));
                }
                else
                {
                    owner.personalPacketsToSend.Add(new ChatInfoPacket("Player not found.", 255, 0, 0));
                }
            }
            else
            {
                // FirstOrDefault takes the first match if several room characters share the name
                // ignoring case.
                var player = ConnectionManager.Instance.room.characters.Values
                    .Where(x => x.connection.dbAccount.username.ToLower().Equals(username.ToLower())).FirstOrDefault();
                if(player != null)
                {
                    // Self-trade is detected by comparing connection ids, not names.
                    if (player.connection.connectionId == owner.connection.connectionId)
                    {
                        owner.personalPacketsToSend.Add(new ChatInfoPacket("You can't trade with yourself.", 255, 0, 0));
                    }
                    else if (owner.tradeRequests.ContainsKey(player.connection.connectionId))
                    {
                        // A pending request from the target, keyed by its connection id, counts as
                        // mutual consent, so both characters start the trade.
                        owner.StartTrade(player);
                        player.StartTrade(owner);
                    }
                    else
                    {
                        player.AddTradeRequest(owner);
                    }
                }
                else
                {
                    owner.personalPacketsToSend.Add(new ChatInfoPacket("Player not found.", 255, 0, 0));
                }
            }
        }
    }
}
