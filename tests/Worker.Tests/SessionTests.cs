/*
 * Checks a player's session end to end over real connections. WorkerRun starts the worker, and
 * Join connects with a session number and returns a TestClient whose info holds the
 * WorldInfoPacket. The client then sends packets and looks at replies: Next takes the next packet
 * of a type, and WaitFor or RoomPackets search what has arrived. Sessions 1002 and 1003 join as
 * players, 1004 is banned and 4242 is unknown.
 */
using System;
using System.Linq;
using Humper.Base;
using Worker.Packets;
using Worker.Packets.Client;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;
using Xunit;

namespace Worker.Tests
{
    /// <summary>
    /// Joining, the clock echo, chat, moving, regeneration and leaving, over the player port.
    /// </summary>
    public class SessionTests
    {
        [Fact]
        public void JoinGivesTheStoredCharacterAndAnnouncesPlayersToEachOther()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient ayla = run.Join(1002, 1))
            {
                WorldInfoPacket info = ayla.info;
                Assert.Equal(1, info.mapId);
                Assert.Equal(2, info.classType);
                // The eight stats and the first inventory item come from the stored character.
                Assert.Equal(new[] { 16, 25, 14, 10, 30, 20, 3, 8 }, info.stats);
                Assert.Equal(11, info.inventory[0].id);
                Assert.Equal(1, info.level);
                // Map 1's spawn points are tiles 155 and 305.
                Assert.Contains(info.position, new[] { new Vector2(5.5f, 5.5f), new Vector2(5.5f, 10.5f) });
                Assert.True(info.entityId > 0);

                using (TestClient bram = run.Join(1003))
                {
                    Assert.Equal(2, bram.info.classType);
                    ayla.WaitFor<SpawnAllyPacket>(p => p.entityId == bram.info.entityId);
                    bram.WaitFor<SpawnAllyPacket>(p => p.entityId == info.entityId);
                }
                // Bram's using block has closed, so Ayla is told to destroy his entity.
                ayla.WaitFor<DestroyPacket>(p => p.entityId != ayla.info.entityId);
            }
        }

        [Fact]
        public void UnknownOrBannedSessionsGetMapZeroAndAMissingCharacterNothing()
        {
            using (WorkerRun run = new WorkerRun())
            {
                using (TestClient unknown = run.Join(4242))
                {
                    Assert.Equal(0, unknown.info.mapId);
                }
                using (TestClient banned = run.Join(1004))
                {
                    Assert.Equal(0, banned.info.mapId);
                }
                // Session 1002 with a second argument of 2 gets nothing back at all, not even map
                // 0.
                run.JoinGetsNothing(1002, 2);
            }
        }

        [Fact]
        public void TickComesBackWithTheRoomTime()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient ayla = run.Join(1002))
            {
                ayla.Send(new TickPacket { serverTime = 1 });
                TickPacket tick = ayla.Next<TickPacket>();
                // The reply carries the room's time, not the 1 that was sent, so it is at least
                // the time given at join.
                Assert.True(tick.serverTime >= ayla.info.currentTime);
            }
        }

        [Fact]
        public void ChatOf1To249CharactersReachesEveryoneWithTheSendersId()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient ayla = run.Join(1002))
            using (TestClient bram = run.Join(1003))
            {
                // The null, empty and 250-character messages are dropped; only "hello" arrives as
                // each client's next chat.
                ayla.Send(new ChatMessagePacket { entityId = 999 });
                ayla.Send(new ChatMessagePacket { entityId = 999, message = "" });
                ayla.Send(new ChatMessagePacket { entityId = 999, message = new string('a', 250) });
                ayla.Send(new ChatMessagePacket { entityId = 999, message = "hello" });
                foreach (TestClient client in new[] { ayla, bram })
                {
                    ChatMessagePacket chat = client.Next<ChatMessagePacket>();
                    Assert.Equal("hello", chat.message);
                    // The claimed sender 999 is replaced by Ayla's own entity id.
                    Assert.Equal(ayla.info.entityId, chat.entityId);
                }
            }
        }

        [Fact]
        public void AFaultyBatchIsDroppedAndTheNextOnesAreHandled()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient ayla = run.Join(1002))
            {
                // Inputs without entries, and more abilities than inputs.
                Tuple<Vector2, Vector2>[] one = { Tuple.Create(Vector2.Zero, Vector2.Zero) };
                // Each trade request for an unknown name gets one "Player not found." reply, so
                // the count shows which requests were handled. Both requests follow a malformed
                // InputPacket in the same Send.
                ayla.Send(new InputPacket(), new RequestTradePacket { username = "Nobody" });
                ayla.Send(new InputPacket { inputs = one, abilities = new[] { Tuple.Create(0, 1L), Tuple.Create(0, 2L) } }, new RequestTradePacket { username = "Nobody" });
                WorkerRun.WaitFor(() => NotFound(ayla) == 2);
                // Reaching two replies with no exception in the output shows that both malformed
                // inputs passed without throwing.
                Assert.DoesNotContain("Exception", run.Output);

                // A command that throws drops only its own batch.
                ayla.Send(new CommandPacket { command = (int)Commands.Give, args = "x" });
                // A Give argument that is not a number makes the worker log a FormatException.
                WorkerRun.WaitFor(() => run.Output.Contains("FormatException"));
                ayla.Send(new RequestTradePacket { username = "Nobody" });
                // The trade request sent afterwards is still answered, raising the count to 3.
                WorkerRun.WaitFor(() => NotFound(ayla) == 3);
            }
        }

        private static int NotFound(TestClient client)
        {
            return client.RoomPackets().OfType<ChatInfoPacket>().Count(p => p.message == "Player not found.");
        }

        [Fact]
        public void MovingStopsAtAWallAndSlidesAlongIt()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient ayla = run.Join(1002))
            {
                // The wall column of map 1 is at x = 15 (its box starts at 14.5); the character is
                // one unit wide.
                for (int i = 0; i < 40; i++)
                {
                    // Forty inputs push right, with client times one apart after the join time.
                    ayla.Use(0, new Vector2(1, 0), Vector2.Zero, ayla.info.currentTime + i);
                }
                ayla.WaitFor<MovePacket>(p => p.entityId == ayla.info.entityId && p.position.X >= 13.99f);
                // The wall's box starts at 14.5 and the character's half width is 0.5, so the
                // character stops with its centre at x = 14.
                Assert.Equal(14f, Moves(ayla).Last().X, 3);
                for (int i = 0; i < 5; i++)
                {
                    ayla.Use(0, new Vector2(1, 1), Vector2.Zero, ayla.info.currentTime + 40 + i);
                }
                ayla.WaitFor<MovePacket>(p => p.entityId == ayla.info.entityId && p.position.Y > 6f);
                // Moving diagonally, the y position still changes while x stays at 14.
                Assert.Equal(14f, Moves(ayla).Last().X, 3);
            }
        }

        private static Vector2[] Moves(TestClient client)
        {
            return client.RoomPackets().OfType<MovePacket>().Where(p => p.entityId == client.info.entityId).Select(p => p.position).ToArray();
        }

        [Fact]
        public void HealthRegeneratesUpToItsMaximum()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient admin = run.Join(1001))
            {
                // Raising the base health raises the maximum, not the current health.
                admin.Send(new CommandPacket { command = (int)Commands.Stats, args = "0 40" });
                // The first update with a maximum over 400 comes after the stat 0 change.
                CharacterRegenPacket first = admin.Expect<CharacterRegenPacket>(p => p.maxHealth > 400, 3000);
                CharacterRegenPacket second = admin.Expect<CharacterRegenPacket>(p => p.entityId == admin.info.entityId, 3000);
                // Current health grows between the two updates but stays under the raised maximum.
                Assert.True(second.currentHealth > first.currentHealth);
                Assert.True(second.currentHealth < second.maxHealth);
            }
        }
    }
}
