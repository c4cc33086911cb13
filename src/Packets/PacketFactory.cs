/*
 * Routes decoded packets from two channels. WorldPacket messages come from player connections and
 * are keyed by connection id; RoomPacket messages arrive without one. Every handler reads and
 * changes the single room held by ConnectionManager.Instance. Tick, chat and client-message
 * packets are acted on only when room.characters already holds a character under the sender's
 * connection id. Replies go out through SendPacketToPlayer. Join handling runs as a chain of
 * database callbacks, so its reply is sent from inside those callbacks.
 */
using Database;
using Resources.Models;
using Shared.Rooms;
using System;
using System.Linq;
using System.Text;
using Worker.Packets.Client;
using Worker.Packets.Server;
using Worker.Rooms;
using Worker.Rooms.Entities;
using Worker.Rooms.Entities.Characters;

namespace Worker.Packets
{
    public class PacketFactory
    {
        /// <summary>
        /// Dispatches on tag and casts to the matching subclass, so a packet whose tag disagrees
        /// with its runtime type throws InvalidCastException. Tags not listed fall through and are
        /// ignored.
        /// </summary>
        public void OnMessageReceived(WorldPacket message, int connectionId)
        {
            switch (message.tag)
            {
                case WorldPacketTag.JoinRoom:
                    HandleJoinRoomPacket((JoinRoomPacket)message, connectionId);
                    break;
                case WorldPacketTag.ClientMessage:
                    HandleClientMessagePacket((ClientMessagePacket)message, connectionId);
                    break;
                case WorldPacketTag.Tick:
                    HandleTickPacket((TickPacket)message, connectionId);
                    break;
                case WorldPacketTag.ChatMessage:
                    // Chat is accepted only from a connection that has a character. entityId is
                    // overwritten with that character's id, so the sender id others see comes from
                    // the server, not from what the client wrote.
                    if (ConnectionManager.Instance.room.characters.ContainsKey(connectionId))
                    {
                        ChatMessagePacket chat = (ChatMessagePacket)message;
                        chat.entityId = ConnectionManager.Instance.room.characters[connectionId].entityId;
                        HandleChatMessagePacket(chat);
                    }
                    break;
            }
        }

        public void OnMessageReceived(RoomPacket message)
        {
            switch (message.tag)
            {
                case RoomPacketTag.ConnectToRoom:
                    ConnectionManager.Instance.StartRoomServer();
                    break;
                case RoomPacketTag.DisconnectPlayer:
                    // Matches usernames ignoring case by lowercasing both sides. FirstOrDefault
                    // yields null when no character matches, so an unknown name changes nothing.
                    Character c = ConnectionManager.Instance.room.characters.Values.Where(x => x.connection.dbAccount.username.ToLower().Equals(((DisconnectPlayerPacket)message).username.ToLower())).FirstOrDefault();
                    if (c != null)
                    {
                        ConnectionManager.Instance.Disconnect(c.connection.connectionId, true);
                    }
                    break;
            }
        }

        public void HandleClientMessagePacket(ClientMessagePacket packet, int connectionId)
        {
            // Batches are not handled here; a non-empty one is appended to the character's
            // packetsToHandle. Null or empty batches, and batches from a connection without a
            // character, are dropped.
            if (packet.packets != null && packet.packets.Count > 0 && ConnectionManager.Instance.room.characters.ContainsKey(connectionId))
                ConnectionManager.Instance.room.characters[connectionId].packetsToHandle.Add(packet);
        }

        public void HandleJoinRoomPacket(JoinRoomPacket packet, int connectionId)
        {
            // A negative index is rejected before any database call, and the client gets no reply.
            if (packet.charIndex < 0) return;
            // Each lookup runs inside the previous one's callback: session to account, account to
            // character list, then vault, then skins. The character is added and the reply sent
            // only after all four have returned.
            DatabaseContainer.Instance.JoinRoom(packet.sessionId, ConnectionManager.Instance.room.mapData.id, 
                (account) =>
                {
                    if (account != null)
                        DatabaseContainer.Instance.GetChars(account.id,
                            (chars) =>
                            {
                                // An index past the end stops the chain with no reply. For
                                // example, with two characters only indices 0 and 1 go on.
                                if (packet.charIndex < chars.Count)
                                {
                                    DatabaseContainer.Instance.GetVault(account.id,
                                        (dbVault) =>
                                        {
                                            DatabaseContainer.Instance.GetSkins(account.id,
                                                (dbSkins) =>
                                                {
                                                    Database.Models.DbCharacter dbCharacter = chars[packet.charIndex];

                                                    // The returned Character supplies the spawn position
                                                    // and entityId sent back below; everything else in
                                                    // the reply comes from the stored database
                                                    // character.
                                                    Character c = ConnectionManager.Instance.room.AddCharacter(new CharacterConnection(account, dbCharacter, dbVault, dbSkins, connectionId));
                                                    WorldInfoPacket p = new WorldInfoPacket();
                                                    p.mapId = ConnectionManager.Instance.room.mapData.id;
                                                    p.currentTime = ConnectionManager.Instance.room.clock.Time;
                                                    p.position = c.Position;
                                                    p.stats = dbCharacter.stats;
                                                    p.inventory = dbCharacter.inventory;
                                                    p.classType = dbCharacter.classType;
                                                    p.skin = dbCharacter.skin;
                                                    p.xp = dbCharacter.xp;
                                                    p.level = dbCharacter.level;
                                                    p.skills = dbCharacter.talentTree;
                                                    p.skillPoints = dbCharacter.skillPoints;
                                                    p.entityId = c.entityId;
                                                    ConnectionManager.Instance.SendPacketToPlayer(connectionId, p);
                                                    Console.WriteLine($"{account.username} has connected.");
                                                });
                                        });
                                }
                            });
                    else
                    {
                        // A failed session lookup is answered with a WorldInfoPacket whose mapId
                        // is 0 and whose other fields keep their defaults.
                        WorldInfoPacket p = new WorldInfoPacket();
                        p.mapId = 0;
                        ConnectionManager.Instance.SendPacketToPlayer(connectionId, p);
                    }
                });
        }

        public void HandleTickPacket(TickPacket packet, int connectionId)
        {
            if (ConnectionManager.Instance.room.characters.ContainsKey(connectionId))
            {
                Character c = ConnectionManager.Instance.room.characters[connectionId];
                // lastClientUpdate records the server clock at receipt, and lastClientTime keeps
                // the value the client put in serverTime. The same packet is then reused as the
                // reply, stamped with the current server time.
                c.lastClientUpdate = ConnectionManager.Instance.room.clock.Time;
                c.lastClientTime = packet.serverTime;
                packet.serverTime = ConnectionManager.Instance.room.clock.Time;
                ConnectionManager.Instance.SendPacketToPlayer(connectionId, packet);
            }
        }

        public void HandleChatMessagePacket(ChatMessagePacket packet)
        {
            // The null-conditional makes a null message compare false, so only lengths 1 to 249
            // pass; a 250-character message is dropped. Accepted messages go to every character in
            // the room, the sender included.
            if (packet.message?.Length > 0 && packet.message.Length < 250) {
                foreach (Character c in ConnectionManager.Instance.room.characters.Values)
                    ConnectionManager.Instance.SendPacketToPlayer(c.connection.connectionId, packet);
            }
        }
    }
}
