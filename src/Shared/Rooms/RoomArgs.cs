using CommandLine;

namespace Shared.Rooms
{
    /// <summary>
    /// Command line of a room process, e.g. "--mapId 2".
    /// </summary>
    public class RoomArgs
    {
        [Option("mapId", Required = true, HelpText = "Map this room hosts: 1 is a room, any other a realm.")]
        public ushort mapId { get; set; }

        [Option("roomType", Default = 0, HelpText = "Room type reported to the master server.")]
        public int roomType { get; set; }
    }
}
