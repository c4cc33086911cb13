/*
 * Builds one enemy's behavior: the Enemy-taking constructor adds fourteen ItemLoot entries and one
 * Goal, then calls SetGoal(0). The parameterless constructor does nothing but store, in
 * GetBehavior under key 21, a factory that runs the first constructor for a given owner.
 */
using Humper.Base;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class DireWolfBehavior : EnemyBehavior
    {
        public DireWolfBehavior(Enemy newEnemy) : base(newEnemy)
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
            // Must run before SetGoal(0), so the goal list already holds an entry at position 0
            // when that call is made.
            goals.Add(new Goal(newEnemy));
            SetGoal(0);
        }

        public DireWolfBehavior()
        {
            GetBehavior.Add(21, owner => new DireWolfBehavior(owner));
        }

        public class Goal : EnemyGoal
        {
            public Goal(Enemy newOwner) : base(newOwner)
            {
                // These ShootAtPlayer arguments are the same as in WolfBehavior and FoxBehavior;
                // only the FollowPlayer numbers on the next line differ (0.30f and 2f here).
                logic.Add(new ShootAtPlayer(0, 3, 10, 1200, 0, Vector2.Zero, owner));
                logic.Add(new FollowPlayer(0.30f, 2f, owner));
            }
        }
    }
}
