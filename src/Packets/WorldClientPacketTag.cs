/*
 * Names of client packet kinds; WorldClientPacket's tag field holds one, valued by position
 * starting at 0.
 */
namespace Worker.Packets
{
    public enum WorldClientPacketTag
    {
        Input,
        SwapItem,
        PickupLoot,
        UseItem,
        RequestAllyInfo,
        Command,
        DropItem,
        RequestTrade,
        UpdateTrade,
        CancelTrade,
        AcceptTrade,
        RequestTeleport,
        RequestVault,
        VaultSwap,
        PlayerHit,
        EnemyHit,
        TalentTree
    }
}
