/*
 * Defines the outer protobuf-net envelope for traffic between player connections and the world
 * worker. WorldPacket carries a tag, and six subclasses are identified by their ProtoInclude
 * numbers: join request, world info reply, batches of client and server packets, a tick round
 * trip, and chat. PacketFactory switches on tag and then casts, so each constructor must set the
 * tag matching its class.
 */
using Humper.Base;
using ProtoBuf;
using System.Collections.Generic;
using Worker.Packets.Client;
using Worker.Packets.Server;

namespace Worker.Packets
{
    [ProtoContract]
    [ProtoInclude(1000, typeof(JoinRoomPacket))]
    [ProtoInclude(1001, typeof(WorldInfoPacket))]
    [ProtoInclude(1002, typeof(ClientMessagePacket))]
    [ProtoInclude(1003, typeof(ServerMessagePacket))]
    [ProtoInclude(1004, typeof(TickPacket))]
    [ProtoInclude(1005, typeof(ChatMessagePacket))]
    public class WorldPacket
    {
        [ProtoMember(1)]
        public WorldPacketTag tag;
    }

    [ProtoContract]
    public class JoinRoomPacket : WorldPacket
    {
        /// <summary>
        /// charIndex selects from the account's character list by position, and sessionId is passed
        /// to the database join lookup.
        /// </summary>
        [ProtoMember(1)]
        public int charIndex;
        [ProtoMember(2)]
        public int sessionId;

        public JoinRoomPacket()
        {
            this.tag = WorldPacketTag.JoinRoom;
        }
    }

    [ProtoContract]
    public class WorldInfoPacket : WorldPacket
    {
        [ProtoMember(1)]
        public ushort mapId;
        [ProtoMember(2)]
        public long currentTime;
        [ProtoMember(3)]
        public Vector2 position;
        [ProtoMember(4)]
        public int[] stats;
        /// <summary>
        /// This member alone is given protobuf-net's FixedSize data format; the others use the
        /// default.
        /// </summary>
        [ProtoMember(5, DataFormat = DataFormat.FixedSize)]
        public Database.Models.DbItem[] inventory;
        [ProtoMember(6)]
        public ushort classType;
        [ProtoMember(7)]
        public ushort skin;
        [ProtoMember(8)]
        public int xp;
        [ProtoMember(9)]
        public int level;
        [ProtoMember(10)]
        public Dictionary<string, int> skills;
        [ProtoMember(11)]
        public int skillPoints;
        [ProtoMember(12)]
        public int entityId;

        public WorldInfoPacket()
        {
            this.tag = WorldPacketTag.WorldInfo;
        }
    }

    [ProtoContract]
    public class ClientMessagePacket : WorldPacket
    {
        /// <summary>
        /// The list may deserialize as null or empty; PacketFactory drops such batches instead of
        /// queuing them.
        /// </summary>
        [ProtoMember(1)]
        public List<WorldClientPacket> packets;

        public ClientMessagePacket()
        {
            this.tag = WorldPacketTag.ClientMessage;
        }
    }

    [ProtoContract]
    public class ServerMessagePacket : WorldPacket
    {
        [ProtoMember(1)]
        public List<RoomServerPacket> packets;
        [ProtoMember(2)]
        public long serverTime;

        public ServerMessagePacket()
        {
            // The list is created up front so senders can add packets without a null check.
            packets = new List<RoomServerPacket>();
            this.tag = WorldPacketTag.ServerMessage;
        }
    }

    [ProtoContract]
    public class TickPacket : WorldPacket
    {
        /// <summary>
        /// Used in both directions: the client's value is stored as lastClientTime, then
        /// overwritten with the server clock before the packet is echoed back.
        /// </summary>
        [ProtoMember(1)]
        public long serverTime;

        public TickPacket()
        {
            this.tag = WorldPacketTag.Tick;
        }
    }

    [ProtoContract]
    public class ChatMessagePacket : WorldPacket
    {
        /// <summary>
        /// Whatever a client puts here is replaced with its own character's id before the message
        /// is broadcast.
        /// </summary>
        [ProtoMember(1)]
        public int entityId;
        [ProtoMember(2)]
        public string message;

        public ChatMessagePacket()
        {
            this.tag = WorldPacketTag.ChatMessage;
        }
    }
}
