/*
 * Storage kinds resolved by ItemSwapPacket.GetStorage: Inventory 0, Vault 1, Loot 2.
 */
namespace Worker.Rooms.Entities.Characters.Inventory
{
    public enum ItemStorageType
    {
        Inventory,
        Vault,   
        Loot
    }
}
