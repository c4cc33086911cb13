/*
 * Builds one enemy's behavior: the Enemy-taking constructor adds the fourteen-entry loot list
 * shared with the other orc behaviors and one Goal, then calls SetGoal(0). The parameterless
 * constructor registers a factory under key 19 in GetBehavior.
 */
using Humper.Base;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class OrcScoutBehavior : EnemyBehavior
    {
        public OrcScoutBehavior(Enemy newEnemy) : base(newEnemy)
        {
            loot.Add(new ItemLoot(4, 0.015f));
            loot.Add(new ItemLoot(9, 0.015f));
            loot.Add(new ItemLoot(14, 0.015f));
            loot.Add(new ItemLoot(19, 0.015f));
            loot.Add(new ItemLoot(24, 0.015f));
            loot.Add(new ItemLoot(29, 0.015f));
            loot.Add(new ItemLoot(34, 0.015f));
            loot.Add(new ItemLoot(40, 0.015f));
            loot.Add(new ItemLoot(46, 0.015f));
            loot.Add(new ItemLoot(53, 0.015f));
            loot.Add(new ItemLoot(60, 0.015f));
            loot.Add(new ItemLoot(67, 0.015f));
            loot.Add(new ItemLoot(71, 0.01f));
            loot.Add(new ItemLoot(74, 0.02f));
            // SetGoal(0) relies on this add, which places the Goal at position 0.
            goals.Add(new Goal(newEnemy));
            SetGoal(0);
        }

        public OrcScoutBehavior()
        {
            GetBehavior.Add(19, owner => new OrcScoutBehavior(owner));
        }

        public class Goal : EnemyGoal
        {
            public Goal(Enemy newOwner) : base(newOwner)
            {
                // Wander is the goal's only logic entry, so unlike the other orc goals this one
                // adds no shooting step.
                logic.Add(new Wander(2, 0.125f, owner));
            }
        }
    }
}
