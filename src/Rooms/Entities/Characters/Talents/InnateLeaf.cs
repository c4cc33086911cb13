/*
 * Talent leaf that replaces the class's default innate ability. Apply builds the new ability and
 * asks the class for its default innate only to read its id. If that id is in the character's
 * abilities, Apply swaps it for the new ability under the new ability's own id.
 */
using Worker.Rooms.Entities.Characters.Abilities;
using Resources.Models;
using System.Collections.Generic;

namespace Worker.Rooms.Entities.Characters.Talents
{
    public class InnateLeaf : TalentTreeLeaf
    {
        public readonly int abilityId;

        public InnateLeaf(int newMaxRank, int newCost, int newAbilityId) : base(newMaxRank, newCost)
        {
            abilityId = newAbilityId;
        }

        public InnateLeaf(int[] newSplit, int newRequirement, int newMaxRank, int newCost, int newAbilityId) : base(newSplit, newRequirement, newMaxRank, newCost)
        {
            abilityId = newAbilityId;
        }

        public InnateLeaf(int newRequirement, int newMaxRank, int newCost, int newAbilityId) : base(newRequirement, newMaxRank, newCost)
        {
            abilityId = newAbilityId;
        }

        public override void Apply(Character master, int rank)
        {
            Ability newAbility = Program.LoadAbility[abilityId](master);
            int oldId = master.classTalents.GetInnateAbility(master).abilityData.id;
            // If the default is already gone, for example swapped out by another innate leaf, the
            // new ability is discarded.
            if (master.abilities.ContainsKey(oldId))
            {
                master.abilities.Remove(oldId);
                master.abilities.Add(newAbility.abilityData.id, newAbility);
            }
        }

        public override void Remove(Character master, int rank)
        {

        }
    }
}
