/*
 * Runs the built worker on a copy of the sample database and drives it as a game client to check
 * talent trees. The theory builds, for each class, the largest tree FullTree allows, then uses
 * every ability that tree grants against three spawned enemies. It then checks that the worker is
 * still running, logged no exception and reported a hit by the player. The fact sends trees that
 * break the cost, rank, split and requirement rules and expects the worker to drop the client each
 * time, then checks a valid tree and an ability's cooldown. FullTree and Id read the class trees
 * from the game data loaded in this process, so the expected abilities follow whatever that data
 * holds.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Database.Models;
using Humper.Base;
using Newtonsoft.Json;
using Worker.Packets;
using Worker.Packets.Client;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;
using Worker.Rooms.Entities.Characters.Classes;
using Worker.Rooms.Entities.Characters.Talents;
using Xunit;

namespace Worker.Tests
{
    /// <summary>
    /// The classes' talent trees and every ability, used through the packets a client sends.
    /// </summary>
    public class AbilityTests
    {
        /// <summary>
        /// Every leaf at rank 1 that a valid tree can hold: the first of each split, and only
        /// leaves whose requirement is taken.
        /// </summary>
        private static Dictionary<int, int> FullTree(ushort classType, int[] left)
        {
            // The trees are read in this process, so the game data is loaded here first; repeated
            // calls load it only once.
            InProcess.Load();
            TalentTreeLeaf[] leaves = Class.GetTalentTree[classType].talentTree;
            Dictionary<int, int> tree = new Dictionary<int, int>();
            for (int i = 0; i < leaves.Length; i++)
            {
                // Leaves are taken in index order, so a leaf whose requirement has a higher index
                // is never taken, and of two leaves that split only the lower index goes in.
                // Example from the archer tree, where 6 and 7 split and both need 4: once 4 and 6
                // are in, 7 is refused, and putting 6 in left lets 7 in instead.
                if (leaves[i] != null && !left.Contains(i) && !leaves[i].split.Any(tree.ContainsKey) && (leaves[i].requirement == -1 || tree.ContainsKey(leaves[i].requirement)))
                {
                    tree.Add(i, 1);
                }
            }
            return tree;
        }

        private static void Rich(string db)
        {
            // WorkerRun calls this on the database copy before the worker starts, so the worker
            // begins with these values: 500 skill points for the large trees FullTree builds, and
            // stat 1 at 1000.
            string path = Path.Combine(db, "characters.json");
            DbCharacter[] chars = JsonConvert.DeserializeObject<DbCharacter[]>(File.ReadAllText(path));
            foreach (DbCharacter c in chars)
            {
                c.skillPoints = 500;
                c.stats[1] = 1000;
            }
            File.WriteAllText(path, JsonConvert.SerializeObject(chars));
            // Rank 7 lets each player spawn the enemies at its own spawn point.
            string accounts = Path.Combine(db, "accounts.json");
            File.WriteAllText(accounts, JsonConvert.SerializeObject(JsonConvert.DeserializeObject<DbAccount[]>(File.ReadAllText(accounts)).Select(a => { a.rank = 7; return a; })));
        }

        /// <summary>
        /// Only the first innate leaf of a tree replaces the class's own innate ability; the leaves
        /// left out give the others their turn.
        /// </summary>
        [Theory]
        [InlineData(1001, 3, new int[0])]
        [InlineData(1002, 1, new int[0])]
        [InlineData(1002, 1, new[] { 19 })]
        [InlineData(1003, 2, new int[0])]
        [InlineData(1003, 2, new[] { 22 })]
        [InlineData(1003, 2, new[] { 22, 38 })]
        public void EveryAbilityOfTheClassIsUsedThroughItsTalentTree(int session, ushort classType, int[] left)
        {
            // Rich prepares the database, and the assertion checks that each session's first
            // character is of the class the case expects.
            using (WorkerRun run = new WorkerRun(prepareDb: Rich))
            using (TestClient player = run.Join(session))
            {
                Assert.Equal(classType, player.info.classType);
                for (int i = 0; i < 3; i++)
                {
                    // Three spawns of enemy 1 give the abilities their targets, and the wait below
                    // needs all three spawn packets.
                    player.Send(new CommandPacket { command = (int)Commands.Spawn, args = "1" });
                }
                WorkerRun.WaitFor(() => player.RoomPackets().OfType<SpawnEnemyPacket>().Count() == 3);
                Dictionary<int, int> tree = FullTree(classType, left);
                player.Send(new TalentTreePacket { tree = tree });
                // An accepted tree comes back as an AllyTalentPacket for this player listing as
                // many talents as were sent; if none comes, the wait fails after 5 s.
                player.WaitFor<AllyTalentPacket>(p => p.entityId == player.info.entityId && p.talents.Count == tree.Count);

                TalentTreeLeaf[] leaves = Class.GetTalentTree[classType].talentTree;
                // The innate ability is that of the first InnateLeaf in the tree's key order; with
                // none, the array gives the class default by classType: class 1 gives 2, class 2
                // gives 27 and class 3 gives 15.
                int innate = tree.Keys.Select(k => leaves[k]).OfType<InnateLeaf>().Select(l => l.abilityId)
                    .DefaultIfEmpty(new[] { 0, 2, 27, 15 }[classType]).First();
                // Ability 1 comes first, then the innate one, then each AbilityLeaf's id in key
                // order; OrderBy is stable, so 30 is the only id that moves.
                int[] abilities = new[] { 1, innate }.Concat(tree.Keys.Select(k => leaves[k]).OfType<AbilityLeaf>().Select(Id))
                    // Enveloped In Ice gives up the caster's mana: it goes last.
                    .OrderBy(id => id == 30).ToArray();
                // The first use is stamped 2000 ms past the join's clock and each later one 1000
                // ms after the one before, so five abilities run from +2000 to +6000.
                long time = player.info.currentTime + 1000;
                foreach (int ability in abilities)
                {
                    time += 1000;
                    player.Use(ability, new Vector2(1, 0), new Vector2(8, 5.5f), time);
                    // A missing AbilityPacket is rethrown with the ability, the whole list and the
                    // worker's output, so a failing case shows what was tried.
                    try { player.WaitFor<AbilityPacket>(p => p.entityId == player.info.entityId && p.index == ability); }
                    catch (System.Exception) { throw new System.Exception("ability " + ability + " " + string.Join(",", abilities) + run.Output); }
                    SpawnEnemyPacket[] enemies = player.RoomPackets().OfType<SpawnEnemyPacket>().ToArray();
                    // Eighty hits go out in one message with projectile ids 0 to 79, spread
                    // round-robin over every enemy spawned so far; with three enemies, ids 0, 3
                    // and 6 all hit the first. Client and enemy times are both this use's time.
                    player.Send(Enumerable.Range(0, 80).Select(id => (WorldClientPacket)new EnemyHitPacket { projectileId = id, enemyId = enemies[id % enemies.Length].entityId, clientTime = time, enemyServerTime = time }).ToArray());
                }
                // Pending abilities, projectiles and effects run out on the client's clock.
                player.Send(new TickPacket { serverTime = time + 20000 });
                // TickPacket is a world packet, so Next reads it from the unread world packets;
                // the sleep gives the worker time to act before the process and its output are
                // checked.
                player.Next<TickPacket>();
                System.Threading.Thread.Sleep(500);
                Assert.False(run.process.HasExited);
                // At least one HitPacket with the player as shooter shows that a projectile from
                // an ability was counted.
                Assert.Contains(player.RoomPackets().OfType<HitPacket>(), p => p.shooterId == player.info.entityId);
                Assert.DoesNotContain("Exception", run.Output);
            }
        }

        [Fact]
        public void ATreeMustFitTheSkillPointsRanksSplitsAndRequirements()
        {
            using (WorkerRun run = new WorkerRun())
            {
                // Ayla's archer has 10 points: leaves 3 and 4 cost 5 each, 0 costs 1 a rank; 6 and 7
                // split, both need 4; 9 needs 3.
                Dictionary<int, int>[] invalid =
                {
                    new Dictionary<int, int> { { 3, 1 }, { 4, 1 }, { 0, 1 } },
                    new Dictionary<int, int> { { 0, 0 } },
                    new Dictionary<int, int> { { 4, 1 }, { 6, 1 }, { 7, 1 } },
                    new Dictionary<int, int> { { 9, 1 } },
                    new Dictionary<int, int> { { 0, 6 } },
                };
                foreach (Dictionary<int, int> tree in invalid)
                {
                    // Each invalid tree gets a fresh join of session 1002, because the worker ends
                    // the connection on a bad tree; the using closes the client before the next
                    // join.
                    using (TestClient ayla = run.Join(1002))
                    {
                        ayla.Send(new TalentTreePacket { tree = tree });
                        // Disconnection is the sign of refusal; if the connection stays open,
                        // WaitFor fails the test after 5 s.
                        WorkerRun.WaitFor(() => !ayla.client.Connected);
                        Assert.False(ayla.RoomPackets().OfType<AllyTalentPacket>().Any());
                    }
                }
                using (TestClient ayla = run.Join(1002))
                {
                    // Leaf 9's requirement, leaf 3, is in the same tree, so this tree is expected
                    // to be accepted.
                    ayla.Send(new TalentTreePacket { tree = new Dictionary<int, int> { { 3, 1 }, { 9, 1 } } });
                    AllyTalentPacket talents = ayla.WaitFor<AllyTalentPacket>(p => true);
                    // The talents map is keyed by strings, so the keys are compared as "3" and
                    // "9".
                    Assert.Equal(new[] { "3", "9" }, talents.talents.Keys.OrderBy(k => k));
                    ayla.Use(3, Vector2.Zero, new Vector2(8, 5.5f), ayla.info.currentTime + 1000);
                    ayla.WaitFor<AbilityPacket>(p => p.index == 3);
                    // Used again before its cooldown, it does nothing.
                    ayla.Use(3, Vector2.Zero, new Vector2(8, 5.5f), ayla.info.currentTime + 1100);
                    // Gets counts only packets that arrive after its call, so the AbilityPacket
                    // from the first use does not count here.
                    Assert.False(ayla.Gets<AbilityPacket>(p => p.index == 3, 500));
                }
            }
        }

        private static int Id(AbilityLeaf leaf)
        {
            // abilityId is a non-public instance field, so it is read by reflection; if the field
            // is renamed, GetField gives null and GetValue throws.
            return (int)typeof(AbilityLeaf).GetField("abilityId", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(leaf);
        }
    }
}
