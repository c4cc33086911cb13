/*
 * Base value is the source stat divided by 14, truncated, so 30 gives 2; writes are ignored.
 */
namespace Worker.Rooms.Entities.Characters.Stats.InternalStats
{
    public class CritChance : InternalStat
    {
        public override int BaseValue
        {
            get
            {
                return (int)(baseStat.Value / 14f);
            }
            set
            {

            }
        }

        public CritChance(Stat newBaseStat) : base(newBaseStat) { }
    }
}
