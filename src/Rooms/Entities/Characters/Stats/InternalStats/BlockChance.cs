/*
 * Chance stat with a zero base; its value comes only from modifiers.
 */
namespace Worker.Rooms.Entities.Characters.Stats.InternalStats
{
    public class BlockChance : BaseStat
    {
        public BlockChance() : base(0) { }
    }
}
