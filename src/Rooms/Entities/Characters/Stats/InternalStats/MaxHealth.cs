/*
 * Base value is ten times the source stat's Value, so 12 gives 120; assignments are discarded.
 */
namespace Worker.Rooms.Entities.Characters.Stats.InternalStats
{
    public class MaxHealth : InternalStat
    {
        public override int BaseValue
        {
            get
            {
                return baseStat.Value * 10;
            }
            set
            {

            }
        }

        public MaxHealth(Stat newBaseStat) : base(newBaseStat) { }
    }
}
