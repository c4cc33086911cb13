/*
 * A character's inventory: an ItemStorage with no extra behaviour that passes the item array
 * straight to the base constructor.
 */
using Humper.Base;

using Database.Models;

using Resources;
using Resources.Models;

using Worker.Rooms.Entities.Characters;
using Worker.Rooms.Entities.Characters.Inventory;
using Worker.Rooms.Entities.Loots;
using Worker.Packets.Client;
using Worker.Rooms.Entities;

namespace Worker.Rooms.Entities.Characters.Inventory {
    public class CharacterInventory : ItemStorage {
        public CharacterInventory(DbItem[] newItems) : base(newItems) { }
    }
}
