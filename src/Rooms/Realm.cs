using Database.Models;
using Humper.Base;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Utility;
using Worker.Packets;
using Worker.Packets.Client;
using Worker.Packets.Server;
using Worker.Rooms.Entities;
using Worker.Rooms.Entities.Characters;
using Worker.Rooms.Entities.Enemies;

namespace Worker.Rooms
{
    /// <summary>
    /// Open-world room split into 25x25-tile nodes. Players only receive packets from their own
    /// node and its eight neighbours, plus room-wide packets.
    /// </summary>
    public class Realm : RoomBase
    {
        private Dictionary<Vector2, Node> nodes;
        const int NODE_SIZE = 25;
        /// <summary>
        /// The target number of live enemies; SpawnEnemies loops until the count reaches it.
        /// </summary>
        const int SPAWN_THRESHOLD = 6300;

        /// <summary>
        /// Per-biome chance of accepting a spawn roll, indexed by the floor tile's biome, so a
        /// biome above 6 throws here.
        /// </summary>
        private readonly float[] SPAWN_THRESHOLDS = new float[] { 1.000f,
                                                         0.850f,
                                                         0.600f,
                                                         0.550f,
                                                         0.300f,
                                                           0.2f,
                                                         0.600f};

        private int bossId;

        private bool ready;

        public Realm(ushort newId) : base(newId)
        {
            ConnectionManager.Instance.room = this;

            bossId = -1;

            nodes = new Dictionary<Vector2, Node>();
            // Map sizes that are not multiples of 25 leave the trailing rows and columns without a
            // node. A spawn or move there makes the nodes lookup throw.
            for (int i = 0; i < mapData.height / NODE_SIZE; i++)
            {
                for (int j = 0; j < mapData.width / NODE_SIZE; j++)
                {
                    Vector2 pos = new Vector2(j * NODE_SIZE, i * NODE_SIZE);
                    Node newNode = new Node(pos, NODE_SIZE);
                    nodes.Add(new Vector2(j, i), newNode);
                }
            }
            SpawnEnemies();
            ready = true;
        }

        public void SpawnEnemies()
        {
            Random rand = new Random();
            // Rolls random tiles until the target count is met. Only floor tiles without a wall
            // are used, in nodes with no player and fewer than 15 enemies. The loop never ends if
            // those conditions can never be met.
            while (enemies.Count < SPAWN_THRESHOLD)
            {
                Vector2 pos = new Vector2(rand.Next(0, mapData.width), rand.Next(0, mapData.height));
                int index = Utility.MapUtils.GetHash(pos, mapData.width);
                if (mapData.wall[index] == 0 && mapData.floor[index] != 0 && nodes[GetNodePos(pos)].GetCharacters().Count == 0)
                {
                    int biome = Resources.ResourceContainer.Instance.tiles[0][mapData.floor[index]].biome;
                    if (nodes[GetNodePos(pos)].GetEnemies().Count < 15 && rand.NextDouble() < SPAWN_THRESHOLDS[biome])
                    {
                        // In biome 5, while no boss is alive, the spawn comes from enemy list 99
                        // instead of the biome's own list.
                        if (biome == 5)
                        {
                            if (!enemies.ContainsKey(bossId))
                                AddEnemy(mapData.enemies[99][rand.Next(0, mapData.enemies[99].Length)], pos);
                            else
                            {
                                ushort type = mapData.enemies[biome][rand.Next(0, mapData.enemies[biome].Length)];
                                AddEnemy(type, pos);
                            }
                        }
                        else
                        {
                            ushort type = mapData.enemies[biome][rand.Next(0, mapData.enemies[biome].Length)];
                            AddEnemy(type, pos);
                        }
                    }
                }
            }
        }

        public override Character AddCharacter(CharacterConnection connection)
        {
            Random rand = new Random();
            // The upper bound is exclusive: any spawn point may be chosen.
            int randIndex = rand.Next(0, mapData.playerSpawns.Length);
            Vector2 pos = Utility.MapUtils.GetPos(mapData.playerSpawns[randIndex], mapData.width);
            Character newCharacter = new Character(connection, new Vector2(pos.X + 0.5f, pos.Y + 0.5f));
            Character[] chars = characters.Values.ToArray();
            for (int i = 0; i < chars.Length; i++)
            {
                newCharacter.AddPersonalPacket(new SpawnAllyPacket(chars[i]));
            }
            if (enemies.ContainsKey(bossId))
            {
                newCharacter.AddPersonalPacket(new SpawnEnemyPacket(enemies[bossId]));
            }

            // The character is registered before joining its node, so the ally broadcast and the
            // node's enemy snapshot both go out on the next send.
            characters.Add(connection.connectionId, newCharacter);
            packetsToSend.Add(new SpawnAllyPacket(newCharacter));
            nodes[GetNodePos(newCharacter.Position)].AddCharacter(newCharacter, nodes, newCharacter.Position);
            
            newCharacter.OnMove += OnEntityMove;

            return newCharacter;
        }
        public override int AddEnemy(ushort enemyId, Vector2 position)
        {
            Resources.Models.EnemyData data = Resources.ResourceContainer.Instance.enemies[enemyId];
            int[] stats = new int[8];
            for (int i = 0; i < 8; i++)
            {
                // Stat 0 is a tenth of the data health, truncated; for example 1005 gives 100. The
                // other seven stats are fixed at 100.
                if (i == 0) stats[i] = (int)(data.health / 10F);
                else stats[i] = 100;
            }
            Enemy newEnemy = new Enemy(enemyId, stats, position);
            enemies.Add(newEnemy.entityId, newEnemy);

            if (data.boss)
            {
                bossId = newEnemy.entityId;
                // A boss spawn goes to the room-wide queue so every player sees it, whatever node
                // they are in.
                packetsToSend.Add(new SpawnEnemyPacket(enemies[bossId]));
                Console.WriteLine(data.name);
            }

            nodes[GetNodePos(position)].AddEnemy(newEnemy);
            newEnemy.OnMove += OnEntityMove;

            return newEnemy.entityId;
        }

        public override void AddPacketNearby(RoomServerPacket packet, Vector2 position)
        {
            nodes[GetNodePos(position)].AddPacket(packet);
        }

        /// <summary>
        /// With no players, queued packets and enemy projectiles are dropped and nothing ticks.
        /// Enemies are only topped up while players are present.
        /// </summary>
        public override void HandleTick()
        {
            if (!ready) return;
            if(characters.Count <= 0)
            {
                packetsToSend.Clear();
                enemyProjectiles.Clear();
                return;
            } else
            {
                SpawnEnemies();
            }
            TickEntities();
            SendPacketsToCharacters();
        }

        public void OnEntityMove(object sender, OnMoveEventArgs args)
        {
            Entity entity = (Entity)sender;
            // Node membership is only updated when a move crosses a node boundary.
            if (!GetNodePos(args.oldPos).Equals(GetNodePos(args.newPos)))
            {
                if (enemies.ContainsKey(entity.entityId))
                {
                    nodes[GetNodePos(args.oldPos)].RemoveEnemy((Enemy)entity);
                    nodes[GetNodePos(args.newPos)].AddEnemy((Enemy)entity);
                }
                else if (entity.GetType() == typeof(Character))
                {
                    nodes[GetNodePos(args.oldPos)].RemoveCharacter((Character)entity);
                    nodes[GetNodePos(args.newPos)].AddCharacter((Character)entity, nodes, args.newPos);
                }
            }
        }

        public override void RemoveCharacter(int connectionId)
        {
            // Errors are logged and swallowed, so a missing connection id does not break
            // Disconnect.
            try
            {
                characters[connectionId].OnMove -= OnEntityMove;
                Vector2 nodePos = GetNodePos(characters[connectionId].Position);
                if (nodes.ContainsKey(nodePos))
                {
                    nodes[nodePos].RemoveCharacter(characters[connectionId]);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public override void RemoveEnemy(int entityId)
        {
            enemies[entityId].OnMove -= OnEntityMove;
            Vector2 nodePos = GetNodePos(enemies[entityId].Position);
            if (nodes.ContainsKey(nodePos))
            {
                nodes[nodePos].RemoveEnemy(enemies[entityId]);
            }
        }

        public override void SendPacketsToCharacters()
        {
            if (!ready) return;

            Character[] chars = characters.Values.ToArray();
            for (int i = 0; i < chars.Length; i++)
            {
                Character c = chars[i];

                // Gathers the packets from the 3x3 cells around the player. A packet queued in a
                // cell reaches every player whose cell is next to it.
                List<RoomServerPacket> nodePackets = new List<RoomServerPacket>();

                Vector2 nodePos = GetNodePos(c.Position);
                for (int y = -1; y < 2; y++)
                {
                    for (int x = -1; x < 2; x++)
                    {
                        Vector2 adjPos = new Vector2(nodePos.X + x, nodePos.Y + y);
                        if (nodes.ContainsKey(adjPos))
                        {
                            if(nodes[adjPos].GetPackets().Count > 0)
                            {
                                nodePackets.AddRange(nodes[adjPos].GetPackets());
                            }
                        }
                    }
                }
                if(packetsToSend.Count > 0 || c.personalPacketsToSend.Count > 0 || nodePackets.Count > 0)
                {
                    ServerMessagePacket packet = new ServerMessagePacket();
                    packet.serverTime = clock.Time;
                    packet.packets.AddRange(c.personalPacketsToSend);
                    packet.packets.AddRange(packetsToSend);
                    packet.packets.AddRange(nodePackets);
                    ConnectionManager.Instance.SendPacketToPlayer(c.connection.connectionId, packet);
                    c.personalPacketsToSend.Clear();
                }
            }

            // Node queues are only cleared after every player has been served, so players who
            // share a neighbouring cell all receive its packets.
            Node[] arr = nodes.Values.ToArray();
            foreach (Node n in arr)
            {
                if (n.GetPackets().Count > 0)
                {
                    n.ClearPackets();
                }
            }

            packetsToSend.Clear();
        }

        public static Vector2 GetNodePos(Vector2 v)
        {
            // Truncates toward zero: (49.9, 3) falls in cell (1,0). Negative positions between -1
            // and 0 also map to cell 0.
            return new Vector2((int)v.X / NODE_SIZE, (int)v.Y / NODE_SIZE);
        }
    }
}
