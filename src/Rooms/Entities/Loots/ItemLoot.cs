/*
 * Describes one loot-table entry for EnemyBehavior.GetLoot. It holds candidate item ids, a drop
 * chance, and a damage-share threshold above which the drop is guaranteed.
 */
namespace Worker.Rooms.Entities.Loots {
    public struct ItemLoot {
        public static ushort[] ESSENCES = new ushort[] {75, 76, 77, 78, 79, 80, 81, 82};
        public readonly ushort[] itemIds;
        public readonly float dropChance;
        public readonly float guaranteedThreshold;

        public ItemLoot(ushort newItemId, float newDropChance) {
            this.itemIds = new ushort[] {newItemId};
            this.dropChance = newDropChance;
            // A threshold of 100 means the character's damage must exceed 100 times the enemy's
            // health, so in practice this entry drops by chance.
            this.guaranteedThreshold = 100;
        }

        public ItemLoot(ushort newItemId, float newDropChance, float newGuaranteedThreshold) {
            this.itemIds = new ushort[] {newItemId};
            this.dropChance = newDropChance;
            this.guaranteedThreshold = newGuaranteedThreshold;
        }

        /// <summary>
        /// Guaranteed-only entry: with dropChance -1 the chance roll never succeeds, and once the
        /// threshold is passed a random id from the array is picked.
        /// </summary>
        public ItemLoot(ushort[] newItemIds, float newGuaranteedThreshold) {
            this.itemIds = newItemIds;
            this.guaranteedThreshold = newGuaranteedThreshold;
            this.dropChance = -1;
        }
    }
}
