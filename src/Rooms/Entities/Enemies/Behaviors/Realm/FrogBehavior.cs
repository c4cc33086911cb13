/*
 * Builds one enemy's behavior: the Enemy-taking constructor adds thirteen ItemLoot entries and one
 * Goal, then calls SetGoal(0). The parameterless constructor registers a factory for it in
 * GetBehavior under key 4.
 */
using Humper.Base;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class FrogBehavior : EnemyBehavior
    {
        public FrogBehavior(Enemy newEnemy) : base(newEnemy)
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
            // Added ahead of SetGoal(0), which needs this single entry at position 0.
            goals.Add(new Goal(newEnemy));
            SetGoal(0);
        }

        public FrogBehavior()
        {
            GetBehavior.Add(4, owner => new FrogBehavior(owner));
        }

        public class Goal : EnemyGoal
        {
            public Goal(Enemy newOwner) : base(newOwner)
            {
                // The logic, loot list and arguments are the same as FloralTurtleBehavior's, so
                // edits meant for both must be repeated there.
                logic.Add(new Shoot(0, 0f, 6, 60f, 1600, 0, Vector2.Zero, owner));
                logic.Add(new FollowPlayer(0.07f, 2f, owner));
            }
        }
    }
}
