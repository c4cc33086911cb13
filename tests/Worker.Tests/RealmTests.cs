/*
 * Checks the realm map in two ways: first built in process, where the constructor alone sets up
 * the enemy population, and then on a worker started on map 2 and reached over the network.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Humper.Base;
using Resources;
using Worker.Packets.Server;
using Worker.Rooms;
using Worker.Rooms.Entities.Enemies;
using Xunit;

namespace Worker.Tests
{
    public class RealmTests
    {
        [Fact]
        public void TheRealmKeepsItsPopulationSpreadOverNodesAndBiomes()
        {
            InProcess.Load();
            // GetUninitializedObject makes the singleton without running a constructor; Realm's
            // constructor then registers itself as its room, as the next assertion checks.
            ConnectionManager.Instance = (ConnectionManager)RuntimeHelpers.GetUninitializedObject(typeof(ConnectionManager));
            Realm realm = new Realm(2);
            Assert.Same(realm, ConnectionManager.Instance.room);

            Assert.Equal(6300, realm.enemies.Count);
            // Grouping by GetNodePos shows that no node holds more than 15 enemies.
            Assert.True(realm.enemies.Values.GroupBy(e => Realm.GetNodePos(e.Position)).All(g => g.Count() <= 15));
            HashSet<int> biomes = new HashSet<int>(realm.enemies.Values.Select(e => Biome(realm, e)));
            Assert.Equal(7, biomes.Count);
            Enemy boss = realm.enemies.Values.Single(e => e.enemyData.boss);
            Assert.Equal(5, Biome(realm, boss));

            // Killed enemies are replaced.
            foreach (Enemy enemy in realm.enemies.Values.Take(100).ToArray())
            {
                // Each enemy is removed through the realm and also from its dictionary, which
                // leaves 6200 for SpawnEnemies to top up to 6300.
                realm.RemoveEnemy(enemy.entityId);
                realm.enemies.Remove(enemy.entityId);
            }
            realm.SpawnEnemies();
            Assert.Equal(6300, realm.enemies.Count);
        }

        private static int Biome(Realm realm, Enemy enemy)
        {
            // GetHash turns the position into an index of the floor array for the map's width; the
            // floor value then selects the tile whose biome is read.
            int index = Utility.MapUtils.GetHash(enemy.Position, realm.mapData.width);
            return ResourceContainer.Instance.tiles[0][realm.mapData.floor[index]].biome;
        }

        [Fact]
        public void AJoiningPlayerGetsTheEnemiesOfTheNineNodesAroundItAndTheBoss()
        {
            using (WorkerRun run = new WorkerRun("--mapId 2"))
            using (TestClient ayla = run.Join(1002))
            {
                Assert.Equal(2, ayla.info.mapId);
                NodeInfoPacket node = ayla.WaitFor<NodeInfoPacket>(p => true);
                Assert.NotEmpty(node.enemies);
                Vector2 home = Realm.GetNodePos(ayla.info.position);
                SpawnEnemyPacket[] spawns = ayla.RoomPackets().OfType<SpawnEnemyPacket>().ToArray();
                foreach (int id in node.enemies)
                {
                    // Each listed enemy's node differs from the player's by at most one on each
                    // axis, so the list stays within the 3 by 3 block of nodes around the player.
                    Vector2 at = Realm.GetNodePos(spawns.First(s => s.entityId == id).position);
                    Assert.InRange(at.X - home.X, -1, 1);
                    Assert.InRange(at.Y - home.Y, -1, 1);
                }
                // At least one spawn carries one of these four enemy ids, wherever the player
                // joins.
                Assert.Contains(spawns, s => new ushort[] { 17, 49, 50, 51 }.Contains(s.enemyId));
            }
        }
    }
}
