/*
 * Holds a character's vault as a list of chests, wrapping each item array from the input in its
 * own ItemStorage, in input order.
 */
using System.Collections.Generic;

using Database.Models;

using Worker.Rooms.Entities.Characters.Inventory;

namespace Worker.Rooms.Entities.Characters.Inventory {
    public class CharacterVault {
        public const int VAULT_CHEST_SIZE = 16;

        public readonly List<ItemStorage> chests;

        public CharacterVault(List<DbItem[]> newChests) {
            chests = new List<ItemStorage>();
            for(int i=0; i<newChests.Count; i++) {
                chests.Add(new ItemStorage(newChests[i]));
            }
        }
    }
}
