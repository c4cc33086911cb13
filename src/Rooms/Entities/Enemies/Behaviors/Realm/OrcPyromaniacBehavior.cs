/*
 * Builds one enemy's behavior: the Enemy-taking constructor adds the fourteen-entry loot list
 * shared with the other orc behaviors and one Goal, then calls SetGoal(0). The parameterless
 * constructor registers a factory under key 22 in GetBehavior.
 */
using Humper.Base;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class OrcPyromaniacBehavior : EnemyBehavior
    {
        public OrcPyromaniacBehavior(Enemy newEnemy) : base(newEnemy)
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
            // The add must come before SetGoal(0), since this Goal is the entry at position 0.
            goals.Add(new Goal(newEnemy));
            SetGoal(0);
        }

        public OrcPyromaniacBehavior()
        {
            GetBehavior.Add(22, owner => new OrcPyromaniacBehavior(owner));
        }

        public class Goal : EnemyGoal
        {
            public Goal(Enemy newOwner) : base(newOwner)
            {
                logic.Add(new Shoot(0, 0f, 8, 45f, 1000, 0, Vector2.Zero, owner));
                // This is the only Wander in these behaviors called with a fourth argument (true);
                // its second argument, 0.4f, is also higher than the orcs' 0.125f.
                logic.Add(new Wander(2, 0.4f, owner, true));
            }
        }
    }
}
