using Humper.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;
using Worker.Rooms.Entities.Enemies;

namespace Worker.Rooms
{
    /// <summary>
    /// One square cell of the realm grid. It keeps the characters and enemies inside it and the
    /// packets queued for players in it and the eight cells around it.
    /// </summary>
    public class Node
    {
        private List<RoomServerPacket> packetsToSend;
        private List<Character> characters;
        private List<Enemy> enemies;

        private Vector2 pos;
        private int size;

        public Node(Vector2 newPos, int newSize)
        {
            packetsToSend = new List<RoomServerPacket>();
            characters = new List<Character>();
            enemies = new List<Enemy>();

            pos = newPos;
            size = newSize;
        }

        public List<RoomServerPacket> GetPackets()
        {
            return packetsToSend;
        }

        public List<Character> GetCharacters()
        {
            return characters;
        }

        /// <summary>
        /// Active when this cell or any of its eight neighbours holds a character. pos is in tiles,
        /// so dividing by size gives grid coordinates; for example pos (50,25) with size 25 gives
        /// cell (2,1).
        /// </summary>
        public bool IsActive(Dictionary<Vector2, Node> nodes)
        {
            if (characters.Count > 0) return true;
            Vector2 nodePos = new Vector2(pos.X / size, pos.Y / size); 
            for(int y = -1; y < 2; y++)
            {
                for (int x = -1; x < 2; x++)
                {
                    Vector2 adjPos = new Vector2(nodePos.X + x, nodePos.Y + y);
                    if (nodes.ContainsKey(adjPos))
                    {
                        if(nodes[adjPos].GetCharacters().Count > 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public List<Enemy> GetEnemies()
        {
            return enemies;
        }

        public void AddPacket(RoomServerPacket packet)
        {
            packetsToSend.Add(packet);
        }

        public void ClearPackets()
        {
            packetsToSend.Clear();
        }

        /// <summary>
        /// On entry, the character is sent every enemy in the surrounding 3x3 cells, followed by a
        /// NodeInfoPacket listing those enemy ids. Re-adding a character already in the cell does
        /// nothing.
        /// </summary>
        public void AddCharacter(Character c, Dictionary<Vector2, Node> nodes, Vector2 newPos)
        {
            if(!characters.Contains(c))
            {
                characters.Add(c);
                Vector2 nodePos = Realm.GetNodePos(newPos);
                List<int> ids = new List<int>();
                for (int y = -1; y < 2; y++)
                {
                    for (int x = -1; x < 2; x++)
                    {

                        Vector2 adjPos = new Vector2(nodePos.X + x, nodePos.Y + y);
                        if (nodes.ContainsKey(adjPos))
                        {
                            for(int i = 0; i < nodes[adjPos].enemies.Count; i++)
                            {
                                if (i < nodes[adjPos].enemies.Count) { 
                                    c.AddPersonalPacket(new SpawnEnemyPacket(nodes[adjPos].enemies[i]));
                                    ids.Add(nodes[adjPos].enemies[i].entityId);
                                }
                            }
                        }
                    }
                }
                c.AddPersonalPacket(new NodeInfoPacket(ids.ToArray()));
            }
        }

        public void RemoveCharacter(Character c)
        {
            if (characters.Contains(c)) characters.Remove(c);
        }

        public void AddEnemy(Enemy e)
        {
            if(!enemies.Contains(e)) { 
                enemies.Add(e);
                // Bosses are broadcast room-wide by Realm.AddEnemy, so they are not queued again
                // here.
                if(!e.enemyData.boss)
                    packetsToSend.Add(new SpawnEnemyPacket(e));
            }
        }

        public Vector2 GetPosition()
        {
            return pos;
        }

        public void RemoveEnemy(Enemy e)
        {
            if(enemies.Contains(e)) enemies.Remove(e);
        }

        public Vector2 GetCenter()
        {
            // Integer division: with size 25 the centre offset is 12, not 12.5.
            return new Vector2(pos.X + size / 2, pos.Y + size / 2);
        }
    }
}
