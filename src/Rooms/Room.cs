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
    /// Single-area room with no spatial partition. Every player gets every packet, and a joining
    /// player is sent all current allies and enemies.
    /// </summary>
    public class Room : RoomBase
    {
        public Room(ushort newId) : base(newId)
        {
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
            Enemy[] ens = enemies.Values.ToArray();
            for (int i = 0; i < ens.Length; i++)
            {
                newCharacter.AddPersonalPacket(new SpawnEnemyPacket(ens[i]));
            }

            characters.Add(connection.connectionId, newCharacter);
            packetsToSend.Add(new SpawnAllyPacket(newCharacter));
            return newCharacter;
        }
        public override int AddEnemy(ushort enemyId, Vector2 position)
        {
            Resources.Models.EnemyData data = Resources.ResourceContainer.Instance.enemies[enemyId];
            int[] stats = new int[8];
            for (int i = 0; i < 8; i++)
            {
                // Stat 0 is a tenth of the data health, truncated; the other seven stats are fixed
                // at 100.
                if (i == 0) stats[i] = (int)(data.health / 10F);
                else stats[i] = 100;
            }
            Enemy newEnemy = new Enemy(enemyId, stats, position);
            enemies.Add(newEnemy.entityId, newEnemy);
            packetsToSend.Add(new SpawnEnemyPacket(newEnemy));
            return newEnemy.entityId;
        }

        /// <summary>
        /// The position is ignored; without nodes, every nearby packet is broadcast to the whole
        /// room.
        /// </summary>
        public override void AddPacketNearby(RoomServerPacket packet, Vector2 pos)
        {
            packetsToSend.Add(packet);
        }

        public override void HandleTick()
        {
            if (characters.Count <= 0)
            {
                packetsToSend.Clear();
                enemyProjectiles.Clear();
                return;
            }
            TickEntities();
            SendPacketsToCharacters();
        }

        public override void RemoveCharacter(int connectionId)
        {
        }

        public override void RemoveEnemy(int entityId)
        {
        }

        /// <summary>
        /// Each player gets their personal packets first, then the shared ones. The shared queue is
        /// only cleared after every player has been sent it.
        /// </summary>
        public override void SendPacketsToCharacters()
        {
            Character[] chars = characters.Values.ToArray();
            for (int i = 0; i < chars.Length; i++)
            {
                Character c = chars[i];
                if (c.personalPacketsToSend.Count > 0 || packetsToSend.Count > 0)
                {
                    ServerMessagePacket packet = new ServerMessagePacket();
                    packet.serverTime = clock.Time;
                    packet.packets.AddRange(c.personalPacketsToSend);
                    packet.packets.AddRange(packetsToSend);
                    ConnectionManager.Instance.SendPacketToPlayer(c.connection.connectionId, packet);
                    c.personalPacketsToSend.Clear();
                }
            }
            packetsToSend.Clear();
        }
    }
}
