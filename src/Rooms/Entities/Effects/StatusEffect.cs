/*
 * Holds one applied status effect as a read-only record: its stat modifiers, its effect data,
 * whether it is continuous, and the clock time it ends at, all fixed in the constructor.
 */
using Resources.Models;

namespace Worker.Rooms.Entities.Effects
{
    public class StatusEffect
    {
        public readonly StatModifierData[] statModifiers;

        public readonly StatusEffectData data;

        public readonly bool isContinuous;

        public readonly long endTime;

        public StatusEffect(StatModifierData[] newStatModifiers, StatusEffectData newData, bool newIsContinuous, long newEndTime)
        {
            statModifiers = newStatModifiers;
            data          = newData;
            isContinuous  = newIsContinuous;
            endTime       = newEndTime;
        }
    }
}
