/*
 * Sets up the enemy behavior registered under key 31: the shared drop table and one goal that
 * shoots at and follows the player. Key 31 matters to other code in this document.
 * FlameDrakeFledglingBehavior searches for the nearest enemy by that number to pick its parent.
 * The parameterless constructor only registers the factory. The Enemy constructor fills loot, adds
 * the goal and selects it.
 */
using Worker.Rooms.Entities.Loots;
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class FlameDrakeBehavior : EnemyBehavior
    {
        public FlameDrakeBehavior(Enemy newEnemy) : base(newEnemy)
        {
            // Same loot pairs as every other behavior in this document.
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
            // Only goal, index 0.
            goals.Add(new Goal(newEnemy));
            SetGoal(0);
        }

        public class Goal : EnemyGoal
        {
            public Goal(Enemy newOwner) : base(newOwner)
            {
                // Same ShootAtPlayer type the Cultist uses, with a second argument of 5 here
                // instead of 3 and a third of 30f instead of 26f.
                logic.Add(new ShootAtPlayer(0, 5, 30f, 600, 0, Humper.Base.Vector2.Zero, owner));
                logic.Add(new FollowPlayer(0.16f, 3f, owner));
            }
        }

        /// <summary>
        /// Changing key 31 would also require changing the FindNearestEnemy(31, …) call in
        /// FlameDrakeFledglingBehavior, or fledglings would look up a different type.
        /// </summary>
        public FlameDrakeBehavior() : base()
        {
            GetBehavior.Add(31, (Enemy owner) => new FlameDrakeBehavior(owner));
        }
    }
}
