/*
 * Starts a worker process through WorkerRun for each test and checks its start-up output and
 * player port. It also checks the ways the process ends: a bad mapId, "exit", closed input and the
 * master stopping. Player tests join clients with run.Join, drive them with packets, and then wait
 * on received packets, on the run's Output, or on JSON read back with ReadDb. Each test builds and
 * disposes its own run and clients in nested using blocks.
 */
using System.Linq;
using System.Threading;
using Database.Models;
using Shared.Rooms;
using Worker.Packets;
using Worker.Packets.Client;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters.Inventory;
using Xunit;

namespace Worker.Tests
{
    /// <summary>
    /// Starting, registering with the master, and the ways the worker ends or drops a player.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void RegistersWithTheMasterAndOpensThePlayerPort()
        {
            using (WorkerRun run = new WorkerRun())
            {
                Assert.Contains("Starting 1", run.Output);
                // The player port must fall between 3000 and 59999 before a client joins on it.
                Assert.InRange(run.port, 3000, 59999);
                using (TestClient client = run.Join(1002))
                {
                    // The client joined with 1002 must report map 1 in its info.
                    Assert.Equal(1, client.info.mapId);
                }
            }
        }

        /// <summary>
        /// An empty argument string and a non-numeric mapId are both expected to make the process
        /// end by itself.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("--mapId x")]
        public void AMissingOrMalformedMapIdPrintsTheErrorAndEnds(string args)
        {
            using (WorkerRun run = new WorkerRun(args, false))
            {
                // The timed wait proves the process ended within 20 s; the untimed call after it
                // lets asynchronous reading of redirected output finish before Output is
                // inspected.
                Assert.True(run.process.WaitForExit(20000));
                run.process.WaitForExit();
                Assert.Contains("mapId", run.Output);
                // No "Starting" line means the mapId error ends the process before start-up.
                Assert.DoesNotContain("Starting", run.Output);
            }
        }

        [Fact]
        public void ExitOrTheEndOfInputEndsIt()
        {
            using (WorkerRun run = new WorkerRun())
            {
                // Each of the two runs checks one way out: the typed command, then standard input
                // reaching its end.
                run.process.StandardInput.WriteLine("exit");
                Assert.True(run.process.WaitForExit(10000));
            }
            using (WorkerRun run = new WorkerRun())
            {
                run.process.StandardInput.Close();
                Assert.True(run.process.WaitForExit(10000));
            }
        }

        [Fact]
        public void TheMasterGoingAwaySavesEveryPlayerAndEndsIt()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient ayla = run.Join(1002))
            {
                // Swaps inventory slot 6 with slot 10; waiting for the update on slot 10 makes
                // sure the swap was applied before the master stops.
                ayla.Send(new ItemSwapPacket { slots = new[] { Slot(6), Slot(10) } });
                ayla.WaitFor<InventoryPacket>(p => p.slot == 10);
                run.master.Stop();
                Assert.True(run.process.WaitForExit(10000));
                // Character 2 is the one behind the 1002 client here: after the swap its item of
                // id 1 sits in slot 10, and slot 6 holds id 0.
                DbCharacter saved = run.ReadDb<DbCharacter[]>("characters").First(c => c.id == 2);
                Assert.Equal(1, saved.inventory[10].id);
                Assert.Equal(0, saved.inventory[6].id);
            }
        }

        [Fact]
        public void TheMastersDisconnectDropsThatPlayerWhateverTheCase()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient ayla = run.Join(1002))
            using (TestClient bram = run.Join(1003))
            {
                // The username is sent as "aYLA", yet Ayla is still dropped, so the lookup does
                // not depend on letter case.
                run.SendToWorker(new DisconnectPlayerPacket { username = "aYLA" });
                // Bram sees Ayla's entity destroyed, her socket closes, and the worker logs the
                // disconnect under her stored name.
                bram.WaitFor<DestroyPacket>(p => p.entityId == ayla.info.entityId);
                WorkerRun.WaitFor(() => !ayla.client.Connected);
                WorkerRun.WaitFor(() => run.Output.Contains("Ayla has disconnected."));
            }
        }

        [Fact]
        public void LeavingSavesCharacterVaultAndAccount()
        {
            using (WorkerRun run = new WorkerRun())
            {
                using (TestClient bram = run.Join(1003))
                {
                    // Bram has no vault: joining stores one.
                    WorkerRun.WaitFor(() => run.ReadDb<DbVault[]>("vaults").Any(v => v.accountId == 3));
                    // Swaps backpack slot 6 with index 3 of the vault chest at entityId 0; the
                    // update on slot 6 confirms the worker applied it.
                    bram.Send(new ItemSwapPacket { slots = new[] { Slot(6), new ItemSwapPacket.ItemSwapSlot { type = ItemStorageType.Vault, entityId = 0, index = 3 } } });
                    bram.WaitFor<InventoryPacket>(p => p.slot == 6);
                }
                // Leaving happens when Bram's client is disposed; afterwards character 4 has an
                // empty slot 6 and account 3's vault holds item 1 at chest 0, index 3.
                WorkerRun.WaitFor(() => run.ReadDb<DbCharacter[]>("characters").First(c => c.id == 4).inventory[6].id == 0);
                Assert.Equal(1, run.ReadDb<DbVault[]>("vaults").First(v => v.accountId == 3).chests[0][3].id);
            }
        }

        /// <summary>
        /// Builds an inventory slot by index; vault slots also need their type and entityId, so
        /// they are written out in full where used.
        /// </summary>
        private static ItemSwapPacket.ItemSwapSlot Slot(int index)
        {
            return new ItemSwapPacket.ItemSwapSlot { type = ItemStorageType.Inventory, index = index };
        }
    }
}
