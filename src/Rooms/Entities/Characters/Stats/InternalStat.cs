/*
 * Base for stats that derive their base value from another stat's Value.
 */
namespace Worker.Rooms.Entities.Characters.Stats
{
    public class InternalStat : BaseStat
    {
        protected Stat baseStat;

        public InternalStat(Stat newBaseStat) : base(0)
        {
            baseStat = newBaseStat;
        }        
    }
}
