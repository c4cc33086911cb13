/*
 * Holds one room's shared state: its map and collision world, its entity dictionaries keyed by id,
 * a clock that drives ticks, and an outgoing packet queue. Construction loads the map and builds
 * wall boxes, then hooks the clock to HandleTick. Concrete rooms implement HandleTick along with
 * entity adding, removing and packet sending. TickEntities advances each entity group in a fixed
 * order. Entity constructors draw ids from entityCount and start times from the clock, so
 * ConnectionManager.Instance.room must point at a room before any entity is created.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Humper;
using Humper.Base;
using Resources;
using Resources.Models;
using Newtonsoft.Json;
using Utility;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;
using Worker.Rooms.Entities.Enemies;
using Worker.Rooms.Entities.Loots;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms {
    public abstract class RoomBase {
        public MapData mapData { get; private set; }
        public Dictionary<int, Character> characters { get; private set; }
        public Dictionary<int, Enemy> enemies { get; private set; }
        public Dictionary<int, LootBag> lootBags { get; private set; }
        public Dictionary<int, EnemyProjectile> enemyProjectiles { get; private set; }
        public World world { get; private set; }
        public Clock clock { get; private set; }
        /// <summary>
        /// Packets queued by AddPacket for the whole room.
        /// </summary>
        protected List<RoomServerPacket> packetsToSend;
        /// <summary>
        /// Incremented by each Entity constructor to hand out ids.
        /// </summary>
        public int entityCount;
        
        public RoomBase(ushort newId) {
            packetsToSend = new List<RoomServerPacket>();
            
            characters = new Dictionary<int, Character>();
            enemies = new Dictionary<int, Enemy>();
            lootBags = new Dictionary<int, LootBag>();
            enemyProjectiles = new Dictionary<int, EnemyProjectile>();
            
            entityCount = 0;

            // The map and world are built before the clock is created and hooked to HandleTick.
            LoadMap(newId);
            
            clock = new Clock(10f, false, 1000);
            clock.Tick += HandleTick;
        }

        public void LoadMap(ushort id) {
            // Maps are read from Data/Maps/<id>.json beside the running assembly, and a missing
            // file makes File.ReadAllText throw.
            var mapPath = Path.Combine(Path.GetDirectoryName(
                Assembly.GetExecutingAssembly().Location), "Data", "Maps", id + ".json");
            
            mapData = JsonConvert.DeserializeObject<MapData>(File.ReadAllText(mapPath), ResourceContainer.Settings);
            
            world = new World(mapData.width, mapData.height, 16);

            for (int x = 0; x < mapData.wall.Length; x++) {
                // Zero marks an empty cell; any other value is a wall tile id.
                if (mapData.wall[x] != 0) {
                    var position = MapUtils.GetPos(x, mapData.width);
                    var size = ResourceContainer.Instance.tiles[1][mapData.wall[x]].size;
                    // Wall boxes are centred on the tile position, using the tile's size when the
                    // tiles table gives one and a 1 by 1 box otherwise; a plain wall at (5, 7)
                    // spans 4.5 to 5.5 and 6.5 to 7.5.
                    if (size!= null) {
                        world.Create(position.X - size[0] / 2f, position.Y - size[1] / 2f, size[0], size[1],
                            CollisionTag.WALL);
                    } else {
                        world.Create(position.X - 0.5f, position.Y - 0.5f, 1f, 1f,
                            CollisionTag.WALL);
                    }
                }
            }
        }

        public abstract void RemoveCharacter(int connectionId);
        public abstract void RemoveEnemy(int entityId);
        public abstract Character AddCharacter(CharacterConnection connection);
        public abstract int AddEnemy(ushort enemyId, Vector2 position);

        public void AddPacket(RoomServerPacket packet) {
            packetsToSend.Add(packet);
        }

        public void AddLootBag(LootBag bag) {
            // Dictionary.Add throws if a bag with the same entity id is already present.
            lootBags.Add(bag.entityId, bag);
            
            // Owned bags are sent only to their owner, and public bags go into the room-wide
            // queue.
            if(bag.owner != null)
                bag.owner.AddPersonalPacket(new LootDropPacket(bag));
            else 
                AddPacket(new LootDropPacket(bag));
        }

        public void TickEntities() {
            // Each group is copied to an array first, because Tick can dispose entities that then
            // remove themselves from these dictionaries mid-loop.
            var characters = this.characters.Values.ToArray();
            for (int x = 0; x < characters.Length; x++) {
                characters[x].Tick();
            }

            var enemies = this.enemies.Values.ToArray();
            for (int x = 0; x < enemies.Length; x++) {
                    enemies[x].Tick();
            }

            var enemyProjectiles = this.enemyProjectiles.Values.ToArray();
            for (int x = 0; x < enemyProjectiles.Length; x++) {
                enemyProjectiles[x].Tick();
            }
            
            // Loot bags are ticked only on clock times divisible by 25.
            if (clock.Time % 25 == 0) {
                var lootBags = this.lootBags.Values.ToArray();
                for (int x = 0; x < lootBags.Length; x++) {
                    lootBags[x].Tick();
                }
            }
        }

        public abstract void HandleTick();
        public abstract void SendPacketsToCharacters();

        /// <summary>
        /// Spreads number projectiles in a fan centred on radian, space degrees apart, and returns
        /// their entity ids in creation order.
        /// </summary>
        public int[] AddEnemyProjectile(float radian, int number, float space, ProjectileData projectileData, Vector2 startPos, Enemy owner) {
            int[] entityIds = new int[number];
            float startAngle = Maths.ToDegrees(radian);
            float totalSpace = ((number - 1) * space);
            
            //Creates projectiles from right to left with a spacing variable
            for (int x = 0; x < number; x++) {
                // Example: 3 projectiles 10 degrees apart around 0 give angles 10, 0 and -10; a
                // single projectile goes straight along radian, and number 0 returns an empty
                // array.
                float angle = startAngle + totalSpace / 2 - x * space;
                
                EnemyProjectile projectile =
                    new EnemyProjectile(projectileData, startPos,Maths.ToRadians(angle), owner);
                enemyProjectiles.Add(projectile.entityId, projectile);
                entityIds[x] = projectile.entityId;
            }

            return entityIds;
        }

        public abstract void AddPacketNearby(RoomServerPacket packet, Vector2 position);
    }
}
