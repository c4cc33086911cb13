using Shared.Rooms;
using System;
using Utilities;
using Telepathy;
using System.Net.Sockets;
using Worker.Packets;
using Newtonsoft.Json;
using Utility;
using System.Linq;
using Worker.Rooms.Entities;
using Worker.Rooms.Entities.Characters;
using Worker.Rooms;
using Worker.Rooms.Entities.Characters.Stats;

namespace Worker
{
    /// <summary>
    /// Owns the player server socket, the master client socket and the single room this process
    /// hosts; Instance points at the last constructed manager.
    /// </summary>
    public class ConnectionManager
    {
        public static ConnectionManager Instance;

        private PacketFactory packetFactory = new PacketFactory();

        private Server server;
        private Client master;
        private const int masterPort = 1821;

        private int port;

        private RoomArgs roomArgs;
        public RoomBase room;

        private Clock clock;

        private long start;

        private long lastTime;

        /// <summary>
        /// Order matters: the port is chosen before registering with the master, and the room is
        /// built after Instance is set because Realm reads Instance in its constructor. ReadInput
        /// blocks, so the constructor only returns once "exit" is typed.
        /// </summary>
        public ConnectionManager(RoomArgs newRoomArgs)
        {
            Instance = this;
            roomArgs = newRoomArgs;

            port = GeneratePort();
            server = new Server();

            master = new Client();
            ConnectToMaster();

            // Map id 1 gets a plain Room that broadcasts everything; every other map gets a
            // node-partitioned Realm.
            if (roomArgs.mapId == 1)
            {
                room = new Room(roomArgs.mapId);
            }
            else
            {
                room = new Realm(roomArgs.mapId);
            }

            start = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
            // Both receive handlers run on every tick of this clock; Run is only added once
            // StartRoomServer has opened the listening port.
            clock = new Clock(30, false, 100000);
            clock.Tick += ReceivePacketsFromClient;
            clock.Tick += ReceivePacketsFromMaster;

            ReadInput();
        }

        public void TimeCheck()
        {
            long time = start + clock.Time;
        }

        /// <summary>
        /// Keeps the process alive on the main thread until the console line "exit" is read, or
        /// until the input stream ends.
        /// </summary>
        private void ReadInput()
        {
            string input = "";
            while ((input = Console.ReadLine()) != "exit" && input != null)
            {
            }
        }

        /// <summary>
        /// Shuts the process down if either side goes away. Each character is saved before exiting,
        /// and ToArray copies the values because Disconnect may change the characters collection
        /// while it is being walked.
        /// </summary>
        private void Run()
        {
            if (!server.Active)
            {
                foreach(Character c in room.characters.Values.ToArray())
                {
                    Disconnect(c.connection.connectionId, true);
                }
                master.Disconnect();

                Environment.Exit(0);
            }

            if (!master.Connected)
            {
                foreach (Character c in room.characters.Values.ToArray())
                {
                    Disconnect(c.connection.connectionId, true);
                }
                server.Stop();

                Environment.Exit(0);
            }

            // TimeCheck only runs on ticks where the clock time is an exact multiple of 1000000.
            if (clock.Time % 1000000 == 0) TimeCheck();
        }

        private void ReceivePacketsFromClient()
        {
            Telepathy.Message msg;
            while(server.GetNextMessage(out msg))
            {
                switch(msg.eventType)
                {
                    case EventType.Data:
                        {
                            WorldPacket packet = Utilities.Proto.Deserialize<WorldPacket>(msg.data);
                            packetFactory.OnMessageReceived(packet, msg.connectionId);
                            break;
                        }
                    case EventType.Connected:
                        {
                            break;
                        }
                    case EventType.Disconnected:
                        {
                            // The key check stops a second save when the character was already
                            // removed.
                            if(room.characters.ContainsKey(msg.connectionId)) Disconnect(msg.connectionId, true);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Copies the live vault, inventory and the eight stat base values back into the database
        /// models, then saves the account and the character. An unknown connection id does nothing.
        /// force also closes the socket, so pass false when the socket is already closed.
        /// </summary>
        public void Disconnect(int connectionId, bool force)
        {
            if(room.characters.ContainsKey(connectionId))
            {
                Character c = room.characters[connectionId];
                // Indexes the live vault by the database chest count, so the live vault must hold
                // at least as many chests.
                for (int i = 0; i < c.connection.dbVault.chests.Count; i++)
                {
                    c.connection.dbVault.chests[i] = c.vault.chests[i].items;
                }
                c.connection.dbCharacter.inventory = c.inventory.items;
                for(int i = 0; i < 8; i++)
                {
                    c.connection.dbCharacter.stats[i] = ((BaseStat)c.stats[i]).BaseValue;
                }
                Console.WriteLine(c.connection.dbAccount.username + " has disconnected.");
                Database.DatabaseContainer.Instance.SaveAccount(c.connection.dbAccount, c.connection.dbSkins, c.connection.dbVault);
                Database.DatabaseContainer.Instance.SaveCharacter(c.connection.dbCharacter);
                c.Dispose();
                if (force) server.Disconnect(connectionId);
            }
        }

        private void ReceivePacketsFromMaster()
        {
            Telepathy.Message msg;
            while(master.GetNextMessage(out msg))
            {
                switch(msg.eventType)
                {
                    case EventType.Connected:
                        {
                            break;
                        }
                    case EventType.Data:
                        {
                            Shared.Rooms.RoomPacket packet = Utilities.Proto.Deserialize<Shared.Rooms.RoomPacket>(msg.data);
                            packetFactory.OnMessageReceived(packet);
                            break;
                        }
                    case EventType.Disconnected:
                        {
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Picks a random port in 3000..59999, seeded from a new Guid. Nothing here checks that the
        /// port is free.
        /// </summary>
        public int GeneratePort()
        {
            Random rand = new Random(Guid.NewGuid().GetHashCode());
            int port = rand.Next(3000, 60000);
            return port;
        }

        public void SendMaster(RoomPacket packet)
        {
            master.Send(Utilities.Proto.Serialize(packet));
        }

        public void RegisterRoom()
        {
            RegisterRoomPacket packet = new RegisterRoomPacket();
            packet.mapId = roomArgs.mapId;
            packet.roomType = roomArgs.roomType;
            packet.port = port;
            SendMaster(packet);
        }

        /// <summary>
        /// The room registers right after connect, using the port that the player server will later
        /// listen on.
        /// </summary>
        public void ConnectToMaster()
        {
            master.Connect("127.0.0.1", masterPort);
            RegisterRoom();
        }

        public void StartRoomServer()
        {
            Console.WriteLine("Starting room server...");
            server.Start(port);
            clock.Tick += Run;
        }

        public RoomArgs GetRoomArgs()
        {
            return roomArgs;
        }

        public void SendPacketToPlayer(int connectionId, WorldPacket packet)
        {
            server.Send(connectionId, Utilities.Proto.Serialize(packet));
        }
    }
}
