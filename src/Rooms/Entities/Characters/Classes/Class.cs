using Worker.Rooms.Entities.Characters.Abilities;
using Worker.Rooms.Entities.Characters.Talents;
using System.Collections.Generic;

namespace Worker.Rooms.Entities.Characters.Classes
{
    /// <summary>
    /// A playable class: its talent tree and its default innate ability.
    /// </summary>
    public abstract class Class
    {
        /// <summary>
        /// Abstract getter for the innate ability of each class
        /// </summary>
        public abstract Ability GetInnateAbility(Character master);
        /// <summary>
        /// The talent tree of the class
        /// </summary>
        public TalentTreeLeaf[] talentTree { get; protected set; }

        //The two basic ability ids
        public const int MOVE = 0;
        public const int SHOOT = 1;

        //For options in the talent tree
        public const int TREE_MAX = 41;
        /// <summary>
        /// Wizard sizes its tree as BRANCH_MAX + 18, i.e. 48 leaves, indexes 0 to 47.
        /// </summary>
        public const int BRANCH_MAX = 30;


        /// <summary>
        /// Constructs a 3x7x5 from a flat array of ints with 3x7x5=105 elements
        /// </summary>
        /// <param name="flat">The flat array of ints, must have 3x7x5</param>
        public static int[][][] Inflate(int[] flat)
        {
            // Result is indexed [x][y][z] with x in 0-2, y in 0-6, z in 0-4.
            int[][][] inflated = new int[3][][];
            for (int x = 0; x < 3; x++)
            {
                inflated[x] = new int[7][];
                for (int y = 0; y < 7; y++)
                {
                    inflated[x][y] = new int[5];
                    for (int z = 0; z < 5; z++)
                    {
                        // x varies fastest, then y, then z; e.g. x=1, y=2, z=1 reads flat[21 + 6 +
                        // 1] = flat[28]. flat needs at least 105 entries.
                        int index = (z * 3 * 7) + (y * 3) + x;
                        inflated[x][y][z] = flat[index];
                    }
                }
            }
            return inflated;
        }

        /// <summary>
        /// Empty constructor.
        /// </summary>
        protected Class() { }

        /// <summary>
        /// Static refernce to all the game's classes for pulling talent trees from
        /// </summary>
        public static Dictionary<ushort, Class> GetTalentTree { get; private set; } = new Dictionary<ushort, Class>();
    }
}
