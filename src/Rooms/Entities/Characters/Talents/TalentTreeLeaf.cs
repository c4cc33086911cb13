/*
 * Base for talent tree entries. Each has mutually exclusive leaf indexes, a required leaf index, a
 * maximum rank and a per-rank cost, and CharacterClass.SetAbilities checks them.
 */
namespace Worker.Rooms.Entities.Characters.Talents
{
    public abstract class TalentTreeLeaf
    {
        public readonly int[] split;
        public readonly int requirement;
        public readonly int maxRank;
        public readonly int cost;

        public abstract void Apply(Character master, int rank);
        public abstract void Remove(Character master, int rank);

        

        public TalentTreeLeaf(int[] newSplit, int newRequirement, int newMaxRank, int newCost)
        {
            split = newSplit;
            requirement = newRequirement;
            maxRank = newMaxRank;
            cost = newCost;
        }

        /// <summary>
        /// The shorter constructors default to no split partners and a requirement of -1, meaning
        /// none.
        /// </summary>
        public TalentTreeLeaf(int newMaxRank, int newCost) : this(new int[] { }, -1, newMaxRank, newCost)
        {
            
        }

        public TalentTreeLeaf(int newRequirement, int newMaxRank, int newCost) : this(new int[] { }, newRequirement, newMaxRank, newCost)
        {
            
        }
    }
}
