/*
 * Base value is one fifth of the source stat, truncated, so 23 gives 4; writes to BaseValue are
 * ignored.
 */
namespace Worker.Rooms.Entities.Characters.Stats.InternalStats
{
    public class BlockValue : InternalStat
    {
        public override int BaseValue
        {
            get
            {
                return (int)(baseStat.Value / 5f);
            }
            set
            {

            }
        }

        public BlockValue(Stat newBaseStat) : base(newBaseStat) { }
    }
}
