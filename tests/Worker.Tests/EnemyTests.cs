/*
 * Drives the worker as the admin of session 1001 and checks enemies spawned by command. A shot
 * aimed at the player lowers its health, and enough hits kill the player and mark its character
 * dead in the database. Kills of a dummy give xp and a loot bag that only the killer receives.
 * Every enemy in the game data then runs for eight seconds without crashing the worker. Each test
 * starts its own worker on a fresh database copy and judges only by packets received or by the
 * database files.
 */
using System;
using System.Linq;
using Database.Models;
using Humper.Base;
using Worker.Packets.Client;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;
using Xunit;

namespace Worker.Tests
{
    /// <summary>
    /// Enemies spawned with the admin command: shooting, hitting players, dying.
    /// </summary>
    public class EnemyTests
    {
        /// <summary>
        /// WaitFor also matches packets received earlier, so a second spawn of the same enemy id
        /// would return the first spawn's packet; the kill loop below adds an entityId check for
        /// this reason.
        /// </summary>
        private static SpawnEnemyPacket Spawn(TestClient admin, int enemyId)
        {
            admin.Send(new CommandPacket { command = (int)Commands.Spawn, args = enemyId.ToString() });
            return admin.WaitFor<SpawnEnemyPacket>(p => p.enemyId == enemyId);
        }

        [Fact]
        public void AnEnemyShootsAtANearbyPlayerAndItsShotHurts()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient admin = run.Join(1001))
            {
                SpawnEnemyPacket wolf = Spawn(admin, 2);
                EnemyShootPacket shot = admin.WaitFor<EnemyShootPacket>(p => p.shooterId == wolf.entityId);
                // One shot of enemy 2 carries three projectile ids.
                Assert.Equal(3, shot.ids.Length);
                // Aimed at the player, who stands where it spawned.
                Assert.True(Vector2.Distance(shot.startPos, admin.info.position) < 2);

                // Expect takes only regen packets from now on, so before and after are two
                // separate health reports, one on each side of the hit.
                CharacterRegenPacket before = admin.Expect<CharacterRegenPacket>(p => p.entityId == admin.info.entityId, 3000);
                // The client reports a hit by the first projectile, dated at the shot's start
                // time.
                admin.Send(new PlayerHitPacket { projId = shot.ids[0], clientTime = shot.startTime });
                admin.WaitFor<HitPacket>(p => p.entityId == admin.info.entityId && p.projectileId == shot.ids[0]);
                CharacterRegenPacket after = admin.Expect<CharacterRegenPacket>(p => p.entityId == admin.info.entityId, 3000);
                Assert.True(after.currentHealth < before.currentHealth);
            }
        }

        [Fact]
        public void APlayerKilledByShotsDiesAndIsKilledInTheDatabase()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient admin = run.Join(1001))
            {
                // Stat 0 is set to 1, so a few hits are enough to kill the admin.
                admin.Send(new CommandPacket { command = (int)Commands.Stats, args = "0 1" });
                SpawnEnemyPacket wolf = Spawn(admin, 2);
                EnemyShootPacket shot = admin.WaitFor<EnemyShootPacket>(p => p.shooterId == wolf.entityId);
                for (int i = 0; i < 10; i++)
                {
                    // The ten reports cycle through the shot's three ids (i % 3 gives 0, 1, 2, 0
                    // and so on), all at the shot's start time.
                    admin.Send(new PlayerHitPacket { projId = shot.ids[i % 3], clientTime = shot.startTime });
                }
                admin.WaitFor<DeathPacket>(p => true);
                // The file is polled until character 1 shows dead; ReadDb retries while the worker
                // may be writing it, and the wait fails after 5 s.
                WorkerRun.WaitFor(() => run.ReadDb<DbCharacter[]>("characters").First(c => c.id == 1).dead);
                // The admin's only character is dead: joining again finds none.
                run.JoinGetsNothing(1001, 0);
            }
        }

        [Fact]
        public void AKilledEnemyGivesXpAndASoulboundLootBag()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient admin = run.Join(1001))
            using (TestClient ayla = run.Join(1002))
            {
                // Stat 2 is set to 1000, and each kill below relies on a single hit.
                admin.Send(new CommandPacket { command = (int)Commands.Stats, args = "2 1000" });
                SpawnEnemyPacket dummy = Spawn(admin, 1);
                // Each kill gives at most a quarter of the level's xp; the dummy comes back.
                for (int kill = 0; kill < 5; kill++)
                {
                    // Each kill is dated 1000 ms after the last: currentTime + 1000, then + 2000,
                    // up to + 5000.
                    long time = admin.info.currentTime + 1000 * (kill + 1);
                    admin.Use(1, Vector2.Zero, new Vector2(10, 5.5f), time);
                    // The projectile id is the kill number, so each report names a new projectile,
                    // from 0 to 4.
                    admin.Send(new EnemyHitPacket { projectileId = kill, enemyId = dummy.entityId, clientTime = time, enemyServerTime = time });
                    admin.WaitFor<DestroyPacket>(p => p.entityId == dummy.entityId);
                    int killed = dummy.entityId;
                    // The dummy returns as a new entity; entityId > killed skips the earlier spawn
                    // packets, which WaitFor would otherwise return.
                    dummy = admin.WaitFor<SpawnEnemyPacket>(p => p.enemyId == 1 && p.entityId > killed);
                }
                XpPacket[] xp = admin.RoomPackets().OfType<XpPacket>().Where(p => p.entityId == admin.info.entityId).ToArray();
                Assert.Equal(5, xp.Length);
                // At 12 xp a kill, four kills give 48, short of the 50 that ends level 1, and the
                // fifth brings 60.
                Assert.All(xp, p => Assert.Equal(12, p.xp));
                // Level 1 ends past 50 xp: the fifth kill levels up with new stats.
                Assert.NotNull(xp[4].stats);
                Assert.True(xp[4].stats[0] > 26);
                LootDropPacket bag = admin.WaitFor<LootDropPacket>(p => true);
                // There is one bag per kill, five in all; the WaitFor above returned the first of
                // them.
                Assert.Equal(5, admin.RoomPackets().OfType<LootDropPacket>().Count());
                Assert.Equal(1, bag.items[0].id);
                // Session 1002's player is in the same room but gets no loot packet within 500 ms,
                // so the bags reach only the killer.
                Assert.False(ayla.Gets<LootDropPacket>(p => true, 500));
            }
        }
    
        [Fact]
        public void EveryBehaviourRunsNearAPlayer()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient admin = run.Join(1001))
            {
                // A lot of health keeps the admin alive among them.
                admin.Send(new CommandPacket { command = (int)Commands.Stats, args = "0 100000" });
                InProcess.Load();
                // The ids come from the game data loaded in this process, so every enemy defined
                // there is spawned, all in one client message.
                int[] ids = Resources.ResourceContainer.Instance.enemies.Keys.Select(k => (int)k).ToArray();
                admin.Send(ids.Select(id => (WorldClientPacket)new CommandPacket { command = (int)Commands.Spawn, args = id.ToString() }).ToArray());
                WorkerRun.WaitFor(() => admin.RoomPackets().OfType<SpawnEnemyPacket>().Count() >= ids.Length);
                // Eight seconds lets the behaviours run, including the giant's switch at 7 s.
                System.Threading.Thread.Sleep(8000);
                Assert.False(run.process.HasExited, run.Output);
                Assert.DoesNotContain("Exception", run.Output);
                RoomServerPacket[] packets = admin.RoomPackets().ToArray();
                int[] enemies = packets.OfType<SpawnEnemyPacket>().Select(p => p.entityId).ToArray();
                Assert.Contains(packets.OfType<MovePacket>(), p => enemies.Contains(p.entityId));
                // More than 20 different enemies must have fired.
                Assert.True(packets.OfType<EnemyShootPacket>().Select(p => p.shooterId).Distinct().Count() > 20);
                // The hill giant's goals switch on time: after 7 s it fires rings of five.
                int giant = packets.OfType<SpawnEnemyPacket>().First(p => p.enemyId == 30).entityId;
                Assert.Contains(packets.OfType<EnemyShootPacket>(), p => p.shooterId == giant && p.ids.Length == 5);

                // The mechazoid's switch on health: below 70 % it starts its attack animation.
                int mechazoid = packets.OfType<SpawnEnemyPacket>().First(p => p.enemyId == 44).entityId;
                Assert.DoesNotContain(packets.OfType<AnimationPacket>(), p => p.entityId == mechazoid);
                // Stat 2 is set to 200 before the one hit that must take the mechazoid below 70 %
                // health.
                admin.Send(new CommandPacket { command = (int)Commands.Stats, args = "2 200" });
                // The hit and its ability use are dated 20000 ms past the join's clock.
                long time = admin.info.currentTime + 20000;
                admin.Use(1, Vector2.Zero, new Vector2(10, 5.5f), time);
                admin.Send(new EnemyHitPacket { projectileId = 0, enemyId = mechazoid, clientTime = time, enemyServerTime = time });
                admin.WaitFor<AnimationPacket>(p => p.entityId == mechazoid && p.animationId == "attack");
            }
        }
    }
}
