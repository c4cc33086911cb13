/*
 * Base value is four times the source stat's Value, so 12 gives 48; assignments are discarded.
 */
namespace Worker.Rooms.Entities.Characters.Stats.InternalStats
{
    public class MaxMana : InternalStat
    {
        public override int BaseValue
        {
            get
            {
                return baseStat.Value * 4;
            }
            set
            {

            }
        }

        public MaxMana(Stat newBaseStat) : base(newBaseStat) { }
    }
}
