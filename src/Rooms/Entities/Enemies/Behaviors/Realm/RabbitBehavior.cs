/*
 * Builds one enemy's behavior: the Enemy-taking constructor adds thirteen ItemLoot entries and one
 * Goal, then calls SetGoal(0). The parameterless constructor registers a factory for it in
 * GetBehavior under key 5.
 */
using Humper.Base;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class RabbitBehavior : EnemyBehavior
    {
        public RabbitBehavior(Enemy newEnemy) : base(newEnemy)
        {
            loot.Add(new ItemLoot(1, 0.015f));
            loot.Add(new ItemLoot(6, 0.015f));
            loot.Add(new ItemLoot(11, 0.015f));
            loot.Add(new ItemLoot(16, 0.015f));
            loot.Add(new ItemLoot(21, 0.015f));
            loot.Add(new ItemLoot(26, 0.015f));
            loot.Add(new ItemLoot(31, 0.015f));
            loot.Add(new ItemLoot(37, 0.015f));
            loot.Add(new ItemLoot(43, 0.015f));
            loot.Add(new ItemLoot(50, 0.015f));
            loot.Add(new ItemLoot(57, 0.015f));
            loot.Add(new ItemLoot(64, 0.015f));
            loot.Add(new ItemLoot(74, 0.02f));
            // Must precede SetGoal(0), which selects this Goal at position 0.
            goals.Add(new Goal(newEnemy));
            SetGoal(0);
        }

        public RabbitBehavior()
        {
            GetBehavior.Add(5, owner => new RabbitBehavior(owner));
        }

        public class Goal : EnemyGoal
        {
            public Goal(Enemy newOwner) : base(newOwner)
            {
                // This differs from WolfBehavior's call only in the fourth argument, 1000 instead
                // of 1200; FollowPlayer below also uses 0.1f and 2f.
                logic.Add(new ShootAtPlayer(0, 3, 10, 1000, 0, Vector2.Zero, owner));
                logic.Add(new FollowPlayer(0.1f, 2f, owner));
            }
        }
    }
}
