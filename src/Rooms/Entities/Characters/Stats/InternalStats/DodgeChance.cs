/*
 * Base value is the source stat divided by 13, truncated, so 27 gives 2; writes are ignored.
 */
namespace Worker.Rooms.Entities.Characters.Stats.InternalStats
{
    public class DodgeChance : InternalStat
    {
        public override int BaseValue
        {
            get
            {
                return (int)(baseStat.Value / 13f);
            }
            set
            {

            }
        }

        public DodgeChance(Stat newBaseStat) : base(newBaseStat) { }
    }
}
