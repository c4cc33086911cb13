/*
 * A single stat change: an amount, how it combines, and an optional owner. The owner lets
 * BaseStat.RemoveSource drop every modifier from one owner by reference.
 */
using Resources.Models;

namespace Worker.Rooms.Entities.Characters.Stats
{
    public class StatModifier
    {
        public readonly float value;
        public readonly StatModifierType type;
        public readonly object source;

        public StatModifier(float newValue, StatModifierType newType, object newSource)
        {
            value = newValue;
            type = newType;
            source = newSource;
        }

        public StatModifier(float newValue, StatModifierType newType)
        {
            value = newValue;
            type = newType;
            source = null;
        }

        /// <summary>
        /// Orders by type alone and returns 0 for equal types. List.Sort is unstable, so same-type
        /// modifiers may reorder.
        /// </summary>
        public static int Compare(StatModifier a, StatModifier b)
        {
            if (a.type < b.type)
            {
                return -1;
            }
            else if (a.type > b.type)
            {
                return 1;

            }
            return 0;
        }
    }
}
