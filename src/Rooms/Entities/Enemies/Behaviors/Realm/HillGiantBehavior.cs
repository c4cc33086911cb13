/*
 * Defines one enemy's behavior with the same 14-entry loot table and two alternating timed goals.
 * The parameterless constructor registers a factory for it under key 30 in
 * EnemyBehavior.GetBehavior.
 */
using Humper.Base;
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class HillGiantBehavior : EnemyBehavior
    {
        public HillGiantBehavior(Enemy newEnemy) : base(newEnemy)
        {
            loot.Add(new ItemLoot(5, 0.015f));
            loot.Add(new ItemLoot(10, 0.015f));
            loot.Add(new ItemLoot(15, 0.015f));
            loot.Add(new ItemLoot(20, 0.015f));
            loot.Add(new ItemLoot(25, 0.015f));
            loot.Add(new ItemLoot(30, 0.015f));
            loot.Add(new ItemLoot(35, 0.015f));
            loot.Add(new ItemLoot(41, 0.015f));
            loot.Add(new ItemLoot(47, 0.015f));
            loot.Add(new ItemLoot(54, 0.015f));
            loot.Add(new ItemLoot(61, 0.015f));
            loot.Add(new ItemLoot(68, 0.015f));
            loot.Add(new ItemLoot(71, 0.01f));
            loot.Add(new ItemLoot(74, 0.02f));

            // Spiral at index 0 hands over to Passive after 70 ticks; Passive returns to index 0
            // after 20 ticks.
            goals.Add(new Spiral(newEnemy));
            goals.Add(new Passive(newEnemy));

            SetGoal(0);
        }

        public HillGiantBehavior()
        {
            EnemyBehavior.GetBehavior.Add(30, (Enemy owner) => new HillGiantBehavior(owner));
        }
        public class Spiral : TimedGoal
        {
            public Spiral(Enemy newOwner) : base(70, 1, newOwner)
            {
                // This goal fires 3 projectiles 30 apart at the player every 600 ms while chasing
                // the player to within 2 units.
                logic.Add(new ShootAtPlayer(0, 3, 30, 600, 0, Vector2.Zero, owner));
                logic.Add(new FollowPlayer(0.19f, 2f, owner));
            }
        }
        public class Passive : TimedGoal
        {
            public Passive(Enemy newOwner) : base(20, 0, newOwner)
            {
                // Five projectiles 72 apart form a full 360-degree ring every 400 ms, and this
                // goal has no movement logic.
                logic.Add(new Shoot(0, 0, 5, 72, 400, 0, Vector2.Zero, owner));
            }
        }
    }
}
