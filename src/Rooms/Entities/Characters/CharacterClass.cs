/*
 * Builds and rebuilds a player character's abilities from its class's talent tree. The constructor
 * picks up the class data and the shared talent tree using the stored class type. SetAbilities()
 * resets the set to Move, Shoot and the class innate ability, and each tree overload calls it
 * before applying leaves. ResetTree and ClearAbilities call each leaf's Remove to undo stat
 * effects before a new Set.
 */
using Worker.Rooms.Entities.Characters.Abilities;
using Worker.Rooms.Entities.Characters.Classes;
using Worker.Rooms.Entities.Characters.Talents;
using Resources.Models;
using Resources;
using Humper.Base;
using System.Collections.Generic;
using System.Linq;


namespace Worker.Rooms.Entities.Characters
{
    public class CharacterClass : LivingEntity
    {
        public readonly ClassData classData;
        public readonly CharacterConnection connection;
        public readonly Dictionary<int, Ability> abilities;
        public readonly Classes.Class classTalents;

        public readonly List<PendingAbility> abilitiesToProcess;

        public CharacterClass(CharacterConnection newConnection, int[] newStats, Vector2 startPos) : base(newStats, startPos, 1, CollisionTag.PLAYER)
        {
            connection = newConnection;
            classData = ResourceContainer.Instance.classes[connection.dbCharacter.classType];

            abilities = new Dictionary<int, Ability>();

            // The Class registered under this class type; its leaf objects are shared by every
            // character of that class.
            classTalents = Classes.Class.GetTalentTree[connection.dbCharacter.classType];

            abilitiesToProcess = new List<PendingAbility>();
        }

        //Only used for talent ranks
        public void ClearAbilities(Dictionary<string, int> tree)
        {
            foreach (var talent in tree)
            {
                // Keys are stored as strings, and Convert.ToInt32 turns them back into leaf
                // indexes.
                TalentTreeLeaf leaf = classTalents.talentTree[System.Convert.ToInt32(talent.Key)];
                leaf.Remove((Character)this, talent.Value);
            }
        }

        //Only used for talent ranks
        public void SetAbilities(Dictionary<string, int> tree)
        {
            // Rebuilds first, then applies the given ranks without checking cost, splits or
            // requirements.
            SetAbilities();
            // Sorts by the parsed number, since plain string order would put "10" before "9".
            foreach (var talent in tree.OrderBy(t => System.Convert.ToInt32(t.Key)))
            {
                TalentTreeLeaf leaf = classTalents.talentTree[System.Convert.ToInt32(talent.Key)];
                leaf.Apply((Character)this, talent.Value);
            }
        }

        /// <summary>
        /// Resets talent tree, typically called when swaping classes, should have a Set following it
        /// </summary>
        public void ResetTree()
        {
            // Undoes the leaves in the stored tree rather than a passed one, and leaves the stored
            // tree itself unchanged.
            foreach (var talent in connection.dbCharacter.talentTree)
            {
                TalentTreeLeaf leaf = classTalents.talentTree[System.Convert.ToInt32(talent.Key)];
                leaf.Remove((Character)this, talent.Value);
            }
        }

        /// <summary>
        /// Checks every entry before applying any and returns false on the first bad one.
        /// SetAbilities() runs first, so a rejected tree still leaves only the base abilities and
        /// the stored tree untouched.
        /// </summary>
        public bool SetAbilities(Dictionary<int, int> tree)
        {
            SetAbilities();
            var final = new Dictionary<string, int>();
            int skillPoints = connection.dbCharacter.skillPoints;

            if (tree == null)
            {
                // A null tree counts as empty, so an empty tree is saved.
                tree = new Dictionary<int, int>();
            }

            foreach (var talent in tree)
            {
                if (talent.Value > 0)
                {
                    if (talent.Key < 0 || talent.Key >= classTalents.talentTree.Length)
                    {
                        return false;
                    }

                    TalentTreeLeaf leaf = classTalents.talentTree[talent.Key];
                    if (leaf == null || talent.Value > leaf.maxRank)
                    {
                        return false;
                    }

                    // Any split partner in the request rejects it, so Wizard leaves 7 and 8 cannot
                    // both be taken.
                    foreach (int item in leaf.split)
                    {
                        if (tree.ContainsKey(item))
                        {
                            return false;
                        }
                    }

                    if (leaf.requirement != -1)
                    {
                        if(!tree.ContainsKey(leaf.requirement) || tree[leaf.requirement] == 0)
                        {
                            return false;                            
                        }
                    }

                    // Cost is per rank: cost 1 at rank 3 uses 3 points, and cost 5 at rank 1 uses
                    // 5. Only this local copy drops; the stored skillPoints is never lowered.
                    int cost = (talent.Value * leaf.cost);
                    skillPoints -= cost;
                }
                else
                {
                    return false;
                }
                
            }

            // Spending exactly all points passes: a total cost of 10 against 10 points is
            // accepted, and 11 is not.
            if (skillPoints >= 0)
            {
                // Applied in leaf order: a requirement always comes before the leaves that need
                // it, so an ability is added before its augments.
                foreach (var talent in tree.OrderBy(t => t.Key))
                {
                    TalentTreeLeaf leaf = classTalents.talentTree[talent.Key];
                    leaf.Apply((Character)this, talent.Value);
                    final.Add(talent.Key.ToString(), talent.Value);
                }

                connection.dbCharacter.talentTree = final;
                return true;
            }
            else
            {
                return false;
            }
           
            
        }

        public void SetAbilities()
        {
            abilitiesToProcess.Clear();

            if (abilities != null && abilities.Count > 0)
            {
                // Reverse() buffers the values, so removing entries inside this loop is allowed.
                // Every ability, Move and Shoot included, is disposed.
                foreach(var item in abilities.Values.Reverse())
                {
                    item.Dispose();
                    if (item.abilityData.id != Move.ID && item.abilityData.id != Shoot.ID)
                    {
                        abilities.Remove(item.abilityData.id);
                    }
                }
                // Move and Shoot stay, so their augments are cleared for augment leaves to reload.
                abilities[Move.ID].augments.Clear();
                abilities[Shoot.ID].augments.Clear();
            }
            else
            {
                abilities.Add(Move.ID, new Move((Character)this));
                abilities.Add(Shoot.ID, new Shoot((Character)this));
            }

            // Rebuilt and added last; InnateLeaf later finds it by this same id to swap it.
            Ability innateAbility = classTalents.GetInnateAbility((Character)this);

            abilities.Add(innateAbility.abilityData.id, innateAbility);
        }     
    }

    public class PendingAbility
    {
        public readonly Ability ability;
        public readonly long nextTime;

        public PendingAbility(Ability newAbility, long newNextTime)
        {
            ability = newAbility;
            nextTime = newNextTime;
        }
    }
}
