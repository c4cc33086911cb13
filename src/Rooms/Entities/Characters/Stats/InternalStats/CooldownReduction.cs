/*
 * Base value is a quarter of the source stat, truncated, and modifiers apply as in BaseStat; the
 * reported value is capped at 80.
 */
namespace Worker.Rooms.Entities.Characters.Stats.InternalStats
{
    public class CooldownReduction : InternalStat
    {
        public override int BaseValue
        {
            get
            {
                return (int)(baseStat.Value / 4f);
            }
            set
            {

            }
        }

        public override int Value
        {
            get
            {
                if (isDirty || lastBaseValue != BaseValue)
                {
                    lastBaseValue = BaseValue;
                    _value = CalculateFinalValue();
                    isDirty = false;
                }
                // The cached _value stays uncapped and the cap is applied on each read, so a
                // source of 400 gives a base of 100 and reads as 80.
                if (_value < 80)
                {
                    return _value;
                }
                else
                {
                    return 80;
                }               
            }
        }

        public CooldownReduction(Stat newBaseStat) : base(newBaseStat) { }
    }
}
