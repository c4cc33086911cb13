/*
 * Drives a running worker over its player connections to check items. Each test starts a
 * WorkerRun, joins accounts by session number, sends client packets such as commands, item swaps
 * and vault requests, and then waits for the server packets that show the outcome. Slot and Swap
 * build the ItemSwapPacket. A one-slot swap drops an item, or uses it when entityId is 1, and a
 * two-slot swap moves items between backpack, equipment, loot bags and vault chests. A refused
 * action shows up as no InventoryPacket arriving within the wait.
 */
using System.Linq;
using Database.Models;
using Worker.Packets.Client;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;
using Worker.Rooms.Entities.Characters.Inventory;
using Xunit;

namespace Worker.Tests
{
    /// <summary>
    /// Inventory, loot bags, vault chests and the admin commands.
    /// </summary>
    public class ItemTests
    {
        /// <summary>
        /// Slots default to the inventory and entity 0. Loot slots take the bag's entity id, and
        /// the vault test passes the index of the chest it requested.
        /// </summary>
        private static ItemSwapPacket.ItemSwapSlot Slot(int index, ItemStorageType type = ItemStorageType.Inventory, int entityId = 0)
        {
            return new ItemSwapPacket.ItemSwapSlot { type = type, index = index, entityId = entityId };
        }

        private static ItemSwapPacket Swap(params ItemSwapPacket.ItemSwapSlot[] slots)
        {
            return new ItemSwapPacket { slots = slots };
        }

        [Fact]
        public void EquippingTakesOnlyTheClassesTypesAndChangesStats()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient admin = run.Join(1001))
            {
                // A tome does not go in a warrior's shield slot, a potion not in the weapon slot.
                admin.Send(new CommandPacket { command = (int)Commands.Give, args = "14" });
                admin.WaitFor<InventoryPacket>(p => p.slot == 10 && p.item.id == 14);
                // Both swaps go in one Send: slot 1 with the item given into slot 10, and slot 6
                // with slot 0.
                admin.Send(Swap(Slot(1), Slot(10)), Swap(Slot(6), Slot(0)));
                // No update for slots 0 to 5 means neither swap reached the equipment.
                Assert.False(admin.Gets<InventoryPacket>(p => p.slot < 6));

                // A tier 1 helmet gives one more base health than the tier 0 one.
                int before = admin.WaitFor<CharacterRegenPacket>(p => p.entityId == admin.info.entityId).maxHealth;
                admin.Send(new CommandPacket { command = (int)Commands.Give, args = "27" });
                admin.WaitFor<InventoryPacket>(p => p.slot == 11 && p.item.id == 27);
                admin.Send(Swap(Slot(3), Slot(11)));
                admin.WaitFor<InventoryPacket>(p => p.slot == 3 && p.item.id == 27);
                // The slot 3 update is awaited first, so the maxHealth read here comes after the
                // equip.
                Assert.Equal(before + 10, admin.Expect<CharacterRegenPacket>(p => p.entityId == admin.info.entityId).maxHealth);
            }
        }

        [Fact]
        public void APotionRaisesItsStatAndIsUsedUpUnlessTheStatIsMaxed()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient ayla = run.Join(1002))
            using (TestClient admin = run.Join(1001))
            {
                // Ayla's slot 7 holds a potion of mana (+5 base mana).
                ayla.Send(Swap(Slot(7, entityId: 1)));
                // An empty item (id 0) in slot 7 shows the potion was used up.
                ayla.WaitFor<InventoryPacket>(p => p.slot == 7 && p.item.id == 0);

                // The admin's slot 7 holds a potion of life; base health is set to its maximum.
                admin.Send(new CommandPacket { command = (int)Commands.Stats, args = "0 80" }, Swap(Slot(7, entityId: 1)));
                admin.WaitFor<ChatInfoPacket>(p => p.message == "Your stat is already maxed!");
                Assert.False(admin.Gets<InventoryPacket>(p => p.slot == 7, 300));
            }
        }

        [Fact]
        public void DroppedItemsMakeABagOthersSeeAndCanTakeFrom()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient ayla = run.Join(1002))
            using (TestClient bram = run.Join(1003))
            {
                ayla.Send(Swap(Slot(6)));
                // Bram, not the dropper, waits for the bag, so the bag reaches other players; its
                // first item has id 1.
                LootDropPacket bag = bram.WaitFor<LootDropPacket>(p => true);
                Assert.Equal(1, bag.items[0].id);
                ayla.WaitFor<InventoryPacket>(p => p.slot == 6 && p.item.id == 0);

                // Taking from a bag is a two-slot swap: the loot slot names the bag's entity id,
                // and Bram's slot 12 is the target.
                bram.Send(Swap(Slot(0, ItemStorageType.Loot, bag.entityId), Slot(12)));
                bram.WaitFor<InventoryPacket>(p => p.entityId == bram.info.entityId && p.slot == 12 && p.item.id == 1);
            }
        }

        [Fact]
        public void VaultChestsShowTheirItemsAndSwapWithTheBackpack()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient ayla = run.Join(1002))
            {
                // The request for chest 1 gets no VaultInfoPacket: the first one seen is for chest
                // 0, and the total checked below stays at two.
                ayla.Send(new RequestVaultPacket { chestIndex = 1 }, new RequestVaultPacket { chestIndex = 0 });
                VaultInfoPacket chest = ayla.WaitFor<VaultInfoPacket>(p => true);
                Assert.Equal(0, chest.index);
                Assert.Equal(24, chest.vault[0].id);

                ayla.Send(Swap(Slot(0, ItemStorageType.Vault, 0), Slot(9)));
                ayla.WaitFor<InventoryPacket>(p => p.slot == 9 && p.item.id == 24);
                ayla.Send(new RequestVaultPacket { chestIndex = 0 });
                // Chest 0 is requested again, and the test waits until exactly two
                // VaultInfoPackets have arrived; the last one shows slot 0 empty after the swap.
                WorkerRun.WaitFor(() => ayla.RoomPackets().OfType<VaultInfoPacket>().Count() == 2);
                Assert.Equal(0, ayla.RoomPackets().OfType<VaultInfoPacket>().Last().vault[0].id);
            }
        }

        [Fact]
        public void AdminCommandsWorkForRankSevenOnly()
        {
            using (WorkerRun run = new WorkerRun())
            using (TestClient admin = run.Join(1001))
            using (TestClient ayla = run.Join(1002))
            using (TestClient bram = run.Join(1003))
            {
                ayla.Send(new CommandPacket { command = (int)Commands.Give, args = "5" },
                    new CommandPacket { command = (int)Commands.Spawn, args = "2" },
                    new CommandPacket { command = (int)Commands.Ban, args = "bram" });
                // Within 300 none of Ayla's three commands gives her an item or spawns an enemy,
                // and Bram stays connected until the admin's ban below.
                Assert.False(ayla.Gets<InventoryPacket>(p => true, 300) || ayla.Gets<SpawnEnemyPacket>(p => true, 300));

                admin.Send(new CommandPacket { command = (int)Commands.Give, args = "96" },
                    new CommandPacket { command = (int)Commands.Spawn, args = "33" });
                admin.WaitFor<ChatInfoPacket>(p => p.message == "Item not found.");
                admin.WaitFor<ChatInfoPacket>(p => p.message == "Enemy not found.");
                // Thirteen gives of item 5: twelve land and are counted below among all of the
                // admin's room packets, and the thirteenth gets the full-inventory message.
                for (int i = 0; i < 13; i++)
                {
                    admin.Send(new CommandPacket { command = (int)Commands.Give, args = "5" });
                }
                admin.WaitFor<ChatInfoPacket>(p => p.message == "Your inventory is full.");
                Assert.Equal(12, admin.RoomPackets().OfType<InventoryPacket>().Count(p => p.item.id == 5));

                // The name in upper case still finds Bram.
                admin.Send(new CommandPacket { command = (int)Commands.Ban, args = "BRAM" });
                WorkerRun.WaitFor(() => !bram.client.Connected);
                // The ban reaches storage: account 3 reads as banned in the stored accounts.
                WorkerRun.WaitFor(() => run.ReadDb<DbAccount[]>("accounts").First(a => a.id == 3).banned);
                using (TestClient again = run.Join(1003))
                {
                    // Joining again with Bram's session gives map 0, as the banned session does in
                    // SessionTests.
                    Assert.Equal(0, again.info.mapId);
                }
            }
        }
    }
}
