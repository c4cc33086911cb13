/*
 * Uses, drops or swaps items across storages. GetStorage resolves each slot to the owner's
 * inventory, a vault chest by index, or a room loot bag by id. IsValidIndex bounds each index
 * before any item is read. For a swap, an inventory side must pass CanEquip with the item arriving
 * from the other side, and if either check fails nothing moves.
 */
using ProtoBuf;
using System;
using Worker.Rooms.Entities.Characters;
using Worker.Rooms.Entities.Characters.Inventory;

namespace Worker.Packets.Client
{
    [ProtoContract]
    public class ItemSwapPacket : WorldClientPacket
    {
        /// <summary>
        /// One side of a move: which storage kind, the item index within it, and the id used to
        /// pick the storage.
        /// </summary>
        [ProtoContract]
        public class ItemSwapSlot
        {
            [ProtoMember(1)]
            public ItemStorageType type;
            [ProtoMember(2)]
            public int index;
            [ProtoMember(3)]
            public int entityId; // for loot and vault
        }

        [ProtoMember(1)]
        public ItemSwapSlot[] slots;

        public override void Handle(Character owner)
        {
            if(slots == null || slots.Length == 0)
            {
                return;
            }
            // A null first slot, an unresolved storage or a bad index ends handling with no reply.
            if(slots[0] != null && GetStorage(slots[0], owner) != null)
            {
                ItemStorage slot1 = GetStorage(slots[0], owner);
                if (!IsValidIndex(slot1, slots[0].index))
                {
                    return;
                }
                // One slot means use or drop, two mean swap; three or more slots do nothing.
                if (slots.Length == 1)
                {
                    // With one slot, entityId acts as an action flag: 1 uses the item, any other
                    // value drops it at the owner's position.
                    if(slots[0].entityId == 1)
                    {
                        slot1.UseItem(slots[0].index);
                    }
                    else
                    {
                        slot1.DropItem(slots[0].index, owner.Position);
                    }
                }
                else if(slots.Length == 2 && slots[1] != null && GetStorage(slots[1], owner) != null)
                {
                    bool hasPermission = true;
                    ItemStorage slot2 = GetStorage(slots[1], owner);
                    if (!IsValidIndex(slot2, slots[1].index))
                    {
                        return;
                    }
                    // The inventory side is checked against the item about to arrive there, so a
                    // swap between two non-inventory storages skips CanEquip entirely.
                    if(slots[0].type == ItemStorageType.Inventory && !slot1.CanEquip(owner, slots[0].index, slot2.items[slots[1].index]))
                    {
                        hasPermission = false;
                    }
                    if(slots[1].type == ItemStorageType.Inventory && !slot2.CanEquip(owner, slots[1].index, slot1.items[slots[0].index]))
                    {
                        hasPermission = false;
                    }
                    if(hasPermission)
                    {
                        slot1.SwapItems(slots[0].index, slot2, slots[1].index);
                    }
                    else
                    {
                        Console.WriteLine("Can't equip");
                    }
                }
            }
        }
        public ItemStorage GetStorage(ItemSwapSlot slot, Character owner)
        {
            switch (slot.type)
            {
                case ItemStorageType.Inventory:
                    return owner.inventory;
                case ItemStorageType.Vault:
                    // For a vault, entityId is a chest index: with 3 chests only 0 to 2 resolve,
                    // anything else gives null.
                    if (slot.entityId >= 0 && owner.vault.chests.Count > slot.entityId)
                    {
                        return owner.vault.chests[slot.entityId];
                    }
                    return null;
                case ItemStorageType.Loot:
                    // For loot, entityId is the loot bag's key in the room.
                    if (ConnectionManager.Instance.room.lootBags.ContainsKey(slot.entityId))
                    {
                        return ConnectionManager.Instance.room.lootBags[slot.entityId].storage;
                    }
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// A null items array counts as invalid for every index.
        /// </summary>
        private static bool IsValidIndex(ItemStorage storage, int index)
        {
            return storage.items != null && index >= 0 && index < storage.items.Length;
        }
    }
}
