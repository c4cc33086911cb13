/*
 * Talent leaf that adds an augment to an ability the character already has. Apply passes the rank
 * as a zero-based index, so rank 1 loads index 0. If the ability is absent nothing happens, which
 * is why leaves are applied in ascending order after their ability leaf. Remove does nothing;
 * augments are dropped when SetAbilities() rebuilds.
 */
using Worker.Rooms.Entities.Characters.Abilities;
using Resources.Models;

namespace Worker.Rooms.Entities.Characters.Talents
{
    public class AugmentLeaf : TalentTreeLeaf
    {
        public readonly int abilityId;
        public readonly int augment;

        public AugmentLeaf(int newMaxRank, int newCost, int newAbilityId, int newAugment) : base(newMaxRank, newCost)
        {
            abilityId = newAbilityId;
            augment = newAugment;
        }

        public AugmentLeaf(int[] newSplit, int newRequirement, int newMaxRank, int newCost, int newAbilityId, int newAugment) : base(newSplit, newRequirement, newMaxRank, newCost)
        {
            abilityId = newAbilityId;
            augment = newAugment;
        }

        public AugmentLeaf(int newRequirement, int newMaxRank, int newCost, int newAbilityId, int newAugment) : base(newRequirement, newMaxRank, newCost)
        {
            abilityId = newAbilityId;
            augment = newAugment;
        }

        public override void Apply(Character master, int rank)
        {
            if (master.abilities.ContainsKey(abilityId))
            {
                master.abilities[abilityId].LoadAugment(augment, rank-1);
            }
        }

        public override void Remove(Character master, int rank)
        {

        }
    }
}
