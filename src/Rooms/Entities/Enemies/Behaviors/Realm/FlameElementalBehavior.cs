/*
 * Sets up the enemy behavior registered under key 34: the shared drop table and one goal. That
 * goal combines a ShootSpiral with a Wander, so this enemy moves without tracking the player,
 * unlike its siblings that use FollowPlayer. The Enemy constructor fills loot, adds Spin at index
 * 0 and selects it. The parameterless constructor only registers the factory.
 */
using Worker.Rooms.Entities.Loots;
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class FlameElementalBehavior : EnemyBehavior
    {
        public FlameElementalBehavior(Enemy newEnemy) : base(newEnemy)
        {
            // Loot pairs match every other behavior in this document.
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
            // Spin is the only goal, so SetGoal(0) leaves it active for good unless other code
            // changes it.
            goals.Add(new Spin(newEnemy));
            SetGoal(0);
        }

        /// <summary>
        /// Plain EnemyGoal; both logic entries stay in it together.
        /// </summary>
        public class Spin : EnemyGoal
        {
            public Spin(Enemy newOwner) : base(newOwner)
            {
                logic.Add(new ShootSpiral(5, 30, 0, 600, owner));
                // Wander takes the enemy as its third argument here, whereas the FollowPlayer
                // calls in these files take it last.
                logic.Add(new Wander(2, 0.125f, owner, false));
            }
        }

        /// <summary>
        /// Registers key 34 for lookup.
        /// </summary>
        public FlameElementalBehavior() : base()
        {
            GetBehavior.Add(34, (Enemy owner) => new FlameElementalBehavior(owner));
        }
    }
}
