using ProtoBuf;

namespace Shared.Rooms
{
    public enum RoomPacketTag
    {
        RegisterRoom,
        ConnectToRoom,
        DisconnectPlayer
    }

    /// <summary>
    /// Base of every packet between a room process and the master server.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(RegisterRoomPacket))]
    [ProtoInclude(101, typeof(ConnectToRoomPacket))]
    [ProtoInclude(102, typeof(DisconnectPlayerPacket))]
    public class RoomPacket
    {
        [ProtoMember(1)]
        public RoomPacketTag tag;
    }

    /// <summary>
    /// Sent by the room once connected: the map it hosts and the port players reach it on.
    /// </summary>
    [ProtoContract]
    public class RegisterRoomPacket : RoomPacket
    {
        [ProtoMember(1)]
        public ushort mapId;
        [ProtoMember(2)]
        public int roomType;
        [ProtoMember(3)]
        public int port;

        public RegisterRoomPacket()
        {
            tag = RoomPacketTag.RegisterRoom;
        }
    }

    /// <summary>
    /// Sent by the master when the room may open its player port.
    /// </summary>
    [ProtoContract]
    public class ConnectToRoomPacket : RoomPacket
    {
        public ConnectToRoomPacket()
        {
            tag = RoomPacketTag.ConnectToRoom;
        }
    }

    /// <summary>
    /// Sent by the master to drop a player by account name.
    /// </summary>
    [ProtoContract]
    public class DisconnectPlayerPacket : RoomPacket
    {
        [ProtoMember(1)]
        public string username;

        public DisconnectPlayerPacket()
        {
            tag = RoomPacketTag.DisconnectPlayer;
        }
    }
}
