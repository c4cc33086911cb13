/*
 * Drives two joined clients, Ayla (1002) and Bram (1003), through trade requests, offers, accepts
 * and cancels, and through a teleport. It checks chat messages, trade packets and the saved
 * database. StartTrade is the shared first step: it notes how many matching packets each side
 * already has, sends both requests, and waits for those counts to rise. One test rewrites
 * characters.json through the prepareDb hook. Two tests stop the master and wait for the process
 * to exit before reading the database.
 */
using System.Linq;
using System.Threading;
using Humper.Base;
using Worker.Packets.Client;
using Worker.Packets.Server;
using Xunit;

namespace Worker.Tests
{
    /// <summary>
    /// Trading between two players, and teleporting to another player.
    /// </summary>
    public class TradeTests
    {
        /// <summary>
        /// Counting first matters because CancellingOrLeavingEndsTheTrade starts a trade twice;
        /// without a baseline, the second wait would pass on the first trade's packets. Bram
        /// answers with a lowercase "ayla", so the request is matched regardless of case.
        /// </summary>
        private static void StartTrade(TestClient ayla, TestClient bram)
        {
            int asked = bram.RoomPackets().OfType<ChatInfoPacket>().Count(p => p.message.StartsWith("Ayla would like to trade"));
            int started = ayla.RoomPackets().OfType<TradeStartPacket>().Count();
            ayla.Send(new RequestTradePacket { username = "Bram" });
            WorkerRun.WaitFor(() => bram.RoomPackets().OfType<ChatInfoPacket>().Count(p => p.message.StartsWith("Ayla would like to trade")) > asked);
            bram.Send(new RequestTradePacket { username = "ayla" });
            WorkerRun.WaitFor(() => ayla.RoomPackets().OfType<TradeStartPacket>().Count() > started);
            // Bram's start packet must name Ayla's entity as the other side.
            bram.WaitFor<TradeStartPacket>(p => p.otherId == ayla.info.entityId);
        }

        [Fact]
        public void OffersChangeHandsWhenBothAccept()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient ayla = run.Join(1002))
            using (TestClient bram = run.Join(1003))
            {
                // A request to herself and one to an unknown name must each be refused with its
                // own chat message.
                ayla.Send(new RequestTradePacket { username = "Ayla" }, new RequestTradePacket { username = "Nobody" });
                ayla.WaitFor<ChatInfoPacket>(p => p.message == "You can't trade with yourself.");
                ayla.WaitFor<ChatInfoPacket>(p => p.message == "Player not found.");

                StartTrade(ayla, bram);
                // Offer slot 0 of the backpack (inventory 6): Ayla's health potion.
                ayla.Send(new UpdateTradePacket { slot = 0 }, new AcceptTradePacket());
                // Bram sees index 0 offered, then Ayla's acceptance, before he accepts.
                bram.WaitFor<TradeUpdatePacket>(p => p.index == 0);
                bram.WaitFor<TradeAcceptPacket>(p => true);
                bram.Send(new AcceptTradePacket());
                TradeFinishPacket mine = bram.WaitFor<TradeFinishPacket>(p => true);
                TradeFinishPacket theirs = ayla.WaitFor<TradeFinishPacket>(p => true);
                // Ayla's slot 6 ends empty, and Bram holds two items of id 1: the one he already
                // had plus the potion he received.
                Assert.Equal(0, theirs.inventory[6].id);
                Assert.Equal(2, mine.inventory.Count(i => i.id == 1));
            }
        }

        [Fact]
        public void ATradeThatDoesNotFitIsCancelled()
        {
            // FillBramsBackpack is given the database folder so Bram's backpack is full for this
            // test.
            using (WorkerRun run = new WorkerRun(prepareDb: FillBramsBackpack))
            using (TestClient ayla = run.Join(1002))
            using (TestClient bram = run.Join(1003))
            {
                StartTrade(ayla, bram);
                ayla.Send(new UpdateTradePacket { slot = 0 }, new AcceptTradePacket());
                bram.WaitFor<TradeAcceptPacket>(p => true);
                bram.Send(new AcceptTradePacket());
                // Both players must get the inventory-full notice.
                foreach (TestClient client in new[] { ayla, bram })
                {
                    client.WaitFor<ChatInfoPacket>(p => p.message == "Your inventories are too full, the trade has been cancelled");
                }
                bram.WaitFor<TradeCancelPacket>(p => true);
                ayla.WaitFor<TradeCancelPacket>(p => true);
                // No finish packet ever reached Bram, so no items moved.
                Assert.DoesNotContain(bram.RoomPackets().OfType<TradeFinishPacket>(), p => true);

                // Ayla's side is over too: accepting again does nothing, and her potion stays.
                ayla.Send(new AcceptTradePacket(), new RequestTradePacket { username = "Nobody" });
                // The reply to the later request gives the earlier accept time to be handled, so a
                // fault from it would show in Output.
                ayla.WaitFor<ChatInfoPacket>(p => p.message == "Player not found.");
                Assert.DoesNotContain("Exception", run.Output);
                run.master.Stop();
                Assert.True(run.process.WaitForExit(10000));
                // After the worker saves and exits, character 2 still holds item 1 in slot 6.
                Assert.Equal(1, run.ReadDb<Database.Models.DbCharacter[]>("characters").First(c => c.id == 2).inventory[6].id);
            }
        }

        /// <summary>
        /// Sets id 2 on every inventory entry from index 6 on for character 4. For example, with 6
        /// equipment entries first, each backpack slot becomes filled, leaving no room for Ayla's
        /// offered item.
        /// </summary>
        private static void FillBramsBackpack(string db)
        {
            string path = System.IO.Path.Combine(db, "characters.json");
            Database.Models.DbCharacter[] chars = Newtonsoft.Json.JsonConvert.DeserializeObject<Database.Models.DbCharacter[]>(System.IO.File.ReadAllText(path));
            foreach (Database.Models.DbItem item in chars.First(c => c.id == 4).inventory.Skip(6))
            {
                item.id = 2;
            }
            System.IO.File.WriteAllText(path, Newtonsoft.Json.JsonConvert.SerializeObject(chars));
        }

        [Fact]
        public void CancellingOrLeavingEndsTheTrade()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient ayla = run.Join(1002))
            {
                // Bram's using block ends right after the second StartTrade, so he leaves in the
                // middle of an open trade.
                using (TestClient bram = run.Join(1003))
                {
                    StartTrade(ayla, bram);
                    // Cancelling and then starting again shows that a cancelled trade does not
                    // block a new one.
                    ayla.Send(new CancelTradePacket());
                    bram.WaitFor<TradeCancelPacket>(p => true);
                    StartTrade(ayla, bram);
                }
                ayla.WaitFor<ChatInfoPacket>(p => p.message == "The other player has left, the trade has been cancelled");
                ayla.WaitFor<TradeCancelPacket>(p => true);
            }
        }

        [Fact]
        public void TeleportingMovesToThePlayerThenWaitsTenSeconds()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient ayla = run.Join(1002))
            using (TestClient bram = run.Join(1003))
            {
                // Away from both spawn points, toward the wall column at x = 15.
                for (int i = 0; i < 20; i++)
                {
                    // Sends twenty uses with direction (1, 0) at successive times from Bram's
                    // currentTime, pushing him along x.
                    bram.Use(0, new Vector2(1, 0), Vector2.Zero, bram.info.currentTime + i);
                }
                bram.WaitFor<MovePacket>(p => p.entityId == bram.info.entityId && p.position.X > 10);
                // The room's first 10 s count as a wait too.
                WorkerRun.WaitFor(() => ayla.RoomPackets().OfType<CharacterRegenPacket>().Count(p => p.entityId == ayla.info.entityId) >= 10, 15000);
                ayla.Send(new RequestTeleportPacket { entityId = bram.info.entityId });
                TeleportPacket teleport = ayla.WaitFor<TeleportPacket>(p => true);
                // The teleport position must be within 0.01 of Bram's last reported position.
                Assert.True(Vector2.Distance(teleport.position, bram.RoomPackets().OfType<MovePacket>().Last(p => p.entityId == bram.info.entityId).position) < 0.01f);
                // Ayla arrives with an Invincible effect whose endTime is above 5000.
                ayla.WaitFor<StatusEffectPacket>(p => p.entityId == ayla.info.entityId && p.name == "Invincible" && p.endTime > 5000);

                // An immediate second request is refused with a wait message.
                ayla.Send(new RequestTeleportPacket { entityId = bram.info.entityId });
                ayla.WaitFor<ChatInfoPacket>(p => p.message.StartsWith("Please wait"));
            }
        }
    }
}
