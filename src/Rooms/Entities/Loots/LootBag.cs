/*
 * Represents a dropped bag of items, either owned by one character or public, that expires a fixed
 * time after it appears. RoomBase.AddLootBag registers it and chooses who is told.
 * RoomBase.TickEntities ticks bags only when the room clock is a multiple of 25, so expiry is
 * checked only on those ticks.
 */
using Resources.Models;
using Database.Models;
using Humper.Base;
using Utility;
using Worker;
using Worker.Rooms.Entities;
using Worker.Rooms.Entities.Characters;
using Worker.Rooms.Entities.Characters.Inventory;


namespace Worker.Rooms.Entities.Loots {
    public class LootBag : Entity {
        public readonly ItemTier lootTier;

        public readonly Character owner;

        public readonly ItemStorage storage;
        /// <summary>
        /// The bag's location is kept in this field; the constructors do not set the inherited
        /// Position.
        /// </summary>
        public readonly Vector2 position;

        public LootBag(Character newOwner, DbItem[] items, Vector2 newPosition, ItemTier newLootTier) {
            owner = newOwner;
            position = newPosition;
            lootTier = newLootTier;

            storage = new ItemStorage(items);
        }
        
        public LootBag(DbItem[] items, Vector2 newPosition, ItemTier newLootTier) {
            // A null owner makes AddLootBag announce the bag to the whole room instead of one
            // character.
            owner = null;
            position = newPosition;
            lootTier = newLootTier;

            storage = new ItemStorage(items);
        }

        public override void Tick() {
            // Expires 120000 clock units after startTime.
            if (startTime + 120_000 <= ConnectionManager.Instance.room.clock.Time) {
                Dispose();
            }
        }

        public override void Dispose() {
            // Only drops the room's reference; no packet is sent here.
            ConnectionManager.Instance.room.lootBags.Remove(entityId);
        }
    }
}
