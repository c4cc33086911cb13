/*
 * Talent leaf that grants an ability. Apply builds it through Program.LoadAbility and stores it in
 * the character's abilities under the leaf's id, ignoring rank. Remove does nothing; the ability
 * goes when SetAbilities() drops all but Move and Shoot.
 */
using Worker.Rooms.Entities.Characters.Abilities;
using Resources.Models;

namespace Worker.Rooms.Entities.Characters.Talents
{
    public class AbilityLeaf : TalentTreeLeaf
    {
        private readonly int abilityId;

        public AbilityLeaf(int newMaxRank, int newCost, int newAbilityId) : base(newMaxRank, newCost)
        {
            abilityId = newAbilityId;
        }

        public AbilityLeaf(int[] newSplit, int newRequirement, int newMaxRank, int newCost, int newAbilityId) : base(newSplit, newRequirement, newMaxRank, newCost)
        {
            abilityId = newAbilityId;
        }

        public AbilityLeaf(int newRequirement, int newMaxRank, int newCost, int newAbilityId) : base(newRequirement, newMaxRank, newCost)
        {
            abilityId = newAbilityId;
        }

        public override void Apply(Character master, int rank)
        {
            Ability newAbility = Program.LoadAbility[abilityId](master);
            // Dictionary.Add throws if this id is already present.
            master.abilities.Add(abilityId, newAbility);
        }

        public override void Remove(Character master, int rank)
        {

        }
    }
}
