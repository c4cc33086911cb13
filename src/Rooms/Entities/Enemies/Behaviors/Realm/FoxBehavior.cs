/*
 * Builds one enemy's behavior: the Enemy-taking constructor adds thirteen ItemLoot entries and one
 * Goal, then calls SetGoal(0). The parameterless constructor only registers a factory for it in
 * GetBehavior under key 3.
 */
using Humper.Base;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class FoxBehavior : EnemyBehavior
    {
        public FoxBehavior(Enemy newEnemy) : base(newEnemy)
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
            // Added before SetGoal(0) so that position 0 exists when it is selected.
            goals.Add(new Goal(newEnemy));
            SetGoal(0);
        }

        public FoxBehavior()
        {
            GetBehavior.Add(3, owner => new FoxBehavior(owner));
        }

        public class Goal : EnemyGoal
        {
            public Goal(Enemy newOwner) : base(newOwner)
            {
                // This goal and the loot list are identical to WolfBehavior's. DireWolfBehavior
                // shares this ShootAtPlayer call but passes 0.30f and 2f to FollowPlayer.
                logic.Add(new ShootAtPlayer(0, 3, 10, 1200, 0, Vector2.Zero, owner));
                logic.Add(new FollowPlayer(0.125f, 1.5f, owner));
            }
        }
    }
}
