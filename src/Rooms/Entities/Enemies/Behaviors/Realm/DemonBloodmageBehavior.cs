/*
 * Sets up the enemy behavior registered under key 37, made of a drop table and two timed goals
 * that take turns. The constructor that takes an Enemy builds the state for one enemy: it fills
 * loot, adds Follow at index 0 and Spiral at index 1, then starts goal 0. The parameterless
 * constructor builds none of that. It only adds a factory to GetBehavior so the key can later be
 * turned into a fresh behavior bound to an enemy.
 */
using Worker.Rooms.Entities.Loots;
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class DemonBloodmageBehavior : EnemyBehavior
    {
        public DemonBloodmageBehavior(Enemy newEnemy) : base(newEnemy)
        {
            // Twenty-two ItemLoot entries, each an item id paired with a float. The same pairs
            // appear, in the same order, in every behavior in this document.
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
            // Order matters here: Follow becomes index 0 and Spiral index 1, so SetGoal(0) starts
            // with Follow.
            goals.Add(new Follow(newEnemy));
            goals.Add(new Spiral(newEnemy));
            SetGoal(0);
        }

        /// <summary>
        /// Passes 20 and 1 to TimedGoal. The 1 equals Spiral's index in the goal list, just as
        /// Spiral's own 0 equals Follow's index.
        /// </summary>
        public class Follow : TimedGoal
        {
            public Follow(Enemy newOwner) : base(20, 1, newOwner)
            {
                logic.Add(new FollowPlayer(0.22f, 2f, owner));
            }
        }

        public class Spiral : TimedGoal
        {
            public Spiral(Enemy newOwner) : base(40, 0, newOwner)
            {
                logic.Add(new ShootSpiral(5, 17, 0, 300, owner));
            }
        }

        /// <summary>
        /// Creates a registration-only instance with no loot or goals; the lambda it stores builds
        /// a complete behavior for each enemy.
        /// </summary>
        public DemonBloodmageBehavior() : base()
        {
            GetBehavior.Add(37, (Enemy owner) => new DemonBloodmageBehavior(owner));
        }
    }
}
