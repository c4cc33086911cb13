/*
 * Sets up the enemy behavior registered under key 35, with the same two-goal timed structure as
 * DemonBloodmageBehavior. Follow sits at index 0 and Spin at index 1, and each passes the other's
 * index as its second TimedGoal argument. The numbers differ: FollowPlayer gets 0.24f instead of
 * 0.22f, and ShootSpiral gets (6, 15, 0, 200) instead of (5, 17, 0, 300). The parameterless
 * constructor only registers the factory.
 */
using Worker.Rooms.Entities.Loots;
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class GreaterFlameElementalBehavior : EnemyBehavior
    {
        public GreaterFlameElementalBehavior(Enemy newEnemy) : base(newEnemy)
        {
            // Same loot table as the other behaviors here.
            loot.Add(new ItemLoot(75, 0.003f));
            loot.Add(new ItemLoot(76, 0.003f));
            loot.Add(new ItemLoot(77, 0.003f));
            loot.Add(new ItemLoot(78, 0.003f));
            loot.Add(new ItemLoot(79, 0.003f));
            loot.Add(new ItemLoot(80, 0.003f));
            loot.Add(new ItemLoot(81, 0.003f));
            loot.Add(new ItemLoot(82, 0.003f));
            loot.Add(new ItemLoot(36, 0.015f));
            loot.Add(new ItemLoot(42, 0.015f));
            loot.Add(new ItemLoot(48, 0.015f));
            loot.Add(new ItemLoot(90, 0.015f));
            loot.Add(new ItemLoot(91, 0.015f));
            loot.Add(new ItemLoot(92, 0.015f));
            loot.Add(new ItemLoot(88, 0.015f));
            loot.Add(new ItemLoot(87, 0.015f));
            loot.Add(new ItemLoot(89, 0.015f));
            loot.Add(new ItemLoot(72, 0.01f));
            loot.Add(new ItemLoot(74, 0.02f));
            loot.Add(new ItemLoot(93, 0.015f));
            loot.Add(new ItemLoot(94, 0.015f));
            loot.Add(new ItemLoot(95, 0.015f));
            // Follow must stay first and Spin second, because each TimedGoal's second argument
            // names the other by index.
            goals.Add(new Follow(newEnemy));
            goals.Add(new Spin(newEnemy));
            SetGoal(0);
        }

        /// <summary>
        /// Passes 20 and 1 to TimedGoal; the 1 equals Spin's index.
        /// </summary>
        public class Follow : TimedGoal
        {
            public Follow(Enemy newOwner) : base(20, 1, newOwner)
            {
                logic.Add(new FollowPlayer(0.24f, 2f, owner));
            }
        }

        /// <summary>
        /// Passes 40 and 0 to TimedGoal; the 0 equals Follow's index, and the first value is double
        /// Follow's 20.
        /// </summary>
        public class Spin : TimedGoal
        {
            public Spin(Enemy newOwner) : base(40, 0, newOwner)
            {
                logic.Add(new ShootSpiral(6, 15, 0, 200, owner));
            }
        }

        /// <summary>
        /// Registers key 35; the lambda builds a separate behavior, with its own goals, for each
        /// enemy.
        /// </summary>
        public GreaterFlameElementalBehavior() : base()
        {
            GetBehavior.Add(35, (Enemy owner) => new GreaterFlameElementalBehavior(owner));
        }
    }
}
