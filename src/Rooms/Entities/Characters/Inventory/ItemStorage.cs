/*
 * Manages a fixed array of item slots for inventories and vault chests. Every write goes through
 * Set, which raises OnStorageChanged with the slot as sender and the old and new items. As a
 * result Delete, SwapItems, DropItem and consumed items all notify listeners. UseItem lets
 * OnUseItem handlers decide whether the item is consumed, and DropItem moves an item into a loot
 * bag in the room.
 */
using System;

using Humper.Base;

using Database.Models;

using Resources;
using Resources.Models;
using Worker.Packets.Client;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Characters.Inventory {
    public class ItemStorage {
        public event EventHandler<OnStorageChangedEventArgs> OnStorageChanged;
        public event EventHandler<OnUseItemEventArgs> OnUseItem;

        public DbItem[] items { get; private set; }

        public ItemStorage(DbItem[] newItems) {
            items = newItems;
        }

        public void Set(DbItem item, int slot) {
            // The event fires before the write, so handlers still see the previous item in
            // items[slot].
            OnStorageChanged?.Invoke(slot, new OnStorageChangedEventArgs(items[slot], item));

            items[slot] = item;
        }

        public void Delete(int slot) {
            Set(new DbItem(), slot);
        }

        public bool UseItem(int slot) {
            if(!InBounds(slot) || items[slot].IsEmpty()) return false;

            DbItem item = items[slot];
            ItemData data = item.itemData;

            switch(data.type) {
                case ItemType.USE:
                    OnUseItemEventArgs newArgs = new OnUseItemEventArgs();
                    // Handlers set shouldDestroy on the shared args object to have the item
                    // deleted after use.
                    OnUseItem?.Invoke(slot, newArgs);
                    if(newArgs.shouldDestroy)
                        Delete(slot);
                    return true;
                default:
                    return false;
            }
        }

        public bool InBounds(int slot) {
            if(slot < 0 || slot >= items.Length)
                return false;

            return true;
        }

        public bool SwapItems(int nativeSlot, ItemStorage other, int foreignSlot) {
            if(!InBounds(nativeSlot) || !other.InBounds(foreignSlot)) return false;

            // The foreign item is read first because other.Set overwrites that slot; the swap
            // still works when other is this storage.
            DbItem foreignItem = other.items[foreignSlot];

            other.Set(items[nativeSlot], foreignSlot);
            Set(foreignItem, nativeSlot);

            return true;
        }


        public bool DropItem(int slot, Vector2 playerPos) {
            if(!InBounds(slot) || items[slot].IsEmpty()) return false;

            // The bag holds eight entries, with the dropped item first and fresh DbItem values
            // after it.
            DbItem[] drops = new DbItem[] {
                items[slot],
                new DbItem(),
                new DbItem(),
                new DbItem(),
                new DbItem(),
                new DbItem(),
                new DbItem(),
                new DbItem()
            };
            ConnectionManager.Instance.room.AddLootBag(new LootBag(
                drops,
                playerPos,
                Resources.Models.ItemTier.DEFAULT_DROP
            ));

            Delete(slot);
            return true;
        }

        public bool CanEquip(Character owner, int nativeSlot, DbItem item) {
            // Only slots 0 to 5 are checked against the class's equipment types; an empty item
            // fits any of them, and higher slots accept anything.
            if(nativeSlot < 6) { // equipment slots
                ItemType allowedType = ResourceContainer.Instance.classes[owner.connection.dbCharacter.classType].equipmentTypes[nativeSlot];

                if(!item.IsEmpty() && item.itemData.type != allowedType)
                    return false;
            }

            return true;
        }
    }


    public class OnStorageChangedEventArgs : EventArgs {
        public readonly DbItem oldItem;
        public readonly DbItem newItem;

        public OnStorageChangedEventArgs(DbItem newOldItem, DbItem newNewItem) {
            this.oldItem = newOldItem;
            this.newItem = newNewItem;
        }
    }

    public class OnUseItemEventArgs : EventArgs {
        public bool shouldDestroy;

        public OnUseItemEventArgs() { }
    }
}
