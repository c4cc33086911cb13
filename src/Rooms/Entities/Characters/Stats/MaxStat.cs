/*
 * Holds a value bounded above by another stat, starting equal to it. Reading Value lowers the
 * stored value to the bound when the bound has dropped, and the value does not rise again when the
 * bound grows. Modifiers are applied to the stored value at once and not kept, so they cannot be
 * removed.
 */
using Resources.Models;

namespace Worker.Rooms.Entities.Characters.Stats
{
    public class MaxStat : Stat
    {
        protected Stat baseStat;

        public MaxStat(Stat newBaseStat)
        {
            baseStat = newBaseStat;
            _value = baseStat.Value;
        }

        /// <summary>
        /// returns the value of this stat, capped at the value of the base stat
        /// </summary>
        public override int Value
        {
            get 
            {
                if (_value > baseStat.Value)
                {
                    _value = baseStat.Value;
                }
                return _value; 
            }
        }

        public override void AddModifier(StatModifier mod)
        {
            switch (mod.type)
            {
                case StatModifierType.FLAT:
                    _value = (int)(_value + mod.value);
                    break;
                case StatModifierType.ADDITIVE:
                    _value = (int)(_value * (1 + mod.value));
                    break;
                case StatModifierType.MULTIPLICATIVE:
                    _value = (int)(_value * (1 + mod.value));
                    break;
            }

            // This is a floor only; the upper bound is applied on the next read of Value.
            if (_value < 0)
            {
                _value = 0;
            }
        }
    }
}
