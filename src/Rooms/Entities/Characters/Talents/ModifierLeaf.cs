/*
 * Talent leaf that adds a stat modifier to the character, using the leaf object itself as the
 * source. Apply picks the value for the chosen rank and hands it to the character's AddSource.
 * Remove asks the character to drop everything from this source, whatever the rank.
 */
using Resources.Models;

namespace Worker.Rooms.Entities.Characters.Talents
{
    public class ModifierLeaf : TalentTreeLeaf
    {
        //What Stat to modify
        private readonly int statIndex;
        //Value will be modified by and the type of modification
        private readonly float[] values;
        private readonly StatModifierType type;

        public ModifierLeaf(int[] newSplit, int newRequirement, int newMaxRank, int newCost, int newStatIndex, float[] newValues, StatModifierType newType) : base (newSplit, newRequirement, newMaxRank, newCost)
        {
            statIndex = newStatIndex;
            values = newValues;
            type = newType;
        }

        public ModifierLeaf(int newMaxRank, int newCost, int newStatIndex, float[] newValues, StatModifierType newType) : base(newMaxRank, newCost)
        {
            statIndex = newStatIndex;
            values = newValues;
            type = newType;
        }

        public ModifierLeaf(int newRequirement, int newMaxRank, int newCost, int newStatIndex, float[] newValues, StatModifierType newType) : base(newRequirement, newMaxRank, newCost)
        {
            statIndex = newStatIndex;
            values = newValues;
            type = newType;
        }

        public override void Apply(Character master, int rank)
        {
            // Rank is one-based: values {4,5,6,7,8} at rank 3 give 6, and a rank above
            // values.Length throws.
            StatModifierData data = new StatModifierData(statIndex, values[rank-1], type);
            master.AddSource(data, this);
        }

        public override void Remove(Character master, int rank)
        {
            // Rank is not used here; removal goes by source identity.
            master.RemoveSource(this);
        }
    }
}
