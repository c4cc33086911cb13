// Stand-in for the master server: it accepts room processes on 127.0.0.1:1821, prints each
// RegisterRoomPacket and answers it with ConnectToRoom. Typed commands: "kick NAME" sends
// DisconnectPlayerPacket to every room, "exit" closes it.
using System;
using System.IO;
using System.Threading;
using ProtoBuf;
using Shared.Rooms;
using Telepathy;

namespace Master
{
    public class Program
    {
        private const int PORT = 1821;

        private static readonly Server server = new Server();

        public static void Main(string[] args)
        {
            server.Start(PORT);
            Console.WriteLine("Master listening on " + PORT);
            new Thread(Receive) { IsBackground = true }.Start();

            string input;
            while ((input = Console.ReadLine()) != null && input != "exit")
            {
                if (input.StartsWith("kick "))
                {
                    Broadcast(new DisconnectPlayerPacket { username = input.Substring(5).Trim() });
                }
            }
            server.Stop();
        }

        private static int lastRoom;

        private static void Receive()
        {
            while (true)
            {
                Message msg;
                while (server.GetNextMessage(out msg))
                {
                    if (msg.eventType == EventType.Connected)
                    {
                        lastRoom = Math.Max(lastRoom, msg.connectionId);
                    }
                    else if (msg.eventType == EventType.Data)
                    {
                        RoomPacket packet = Serializer.Deserialize<RoomPacket>(new MemoryStream(msg.data));
                        if (packet is RegisterRoomPacket register)
                        {
                            Console.WriteLine("Room registered: map " + register.mapId + " on port " + register.port);
                            server.Send(msg.connectionId, Serialize(new ConnectToRoomPacket()));
                        }
                    }
                }
                Thread.Sleep(10);
            }
        }

        private static void Broadcast(RoomPacket packet)
        {
            for (int id = 1; id <= lastRoom; id++)
            {
                server.Send(id, Serialize(packet));
            }
        }

        private static byte[] Serialize(RoomPacket packet)
        {
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, packet);
            return stream.ToArray();
        }
    }
}
