/*
 * Defines one enemy's behavior: a loot table of 14 chances and two timed goals that alternate, a
 * shooting goal and then a chasing goal. The parameterless constructor registers a factory for
 * this behavior under key 29 in EnemyBehavior.GetBehavior.
 */
using Humper.Base;

using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class EarthElementalBehavior : EnemyBehavior
    {
        public EarthElementalBehavior(Enemy newEnemy) : base(newEnemy)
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

            // Positions in the goal list are the indices TimedGoal hands over to: Spiral at 0
            // moves to 1 after 40 ticks, and Passive at 1 returns to 0 after 20.
            goals.Add(new Spiral(newEnemy));
            goals.Add(new Passive(newEnemy));

            SetGoal(0);
        }

        public EarthElementalBehavior()
        {
            EnemyBehavior.GetBehavior.Add(29, (Enemy owner) => new EarthElementalBehavior(owner));
        }
        public class Spiral : TimedGoal
        {
            public Spiral(Enemy newOwner) : base(40, 1, newOwner)
            {
                // Fires a ring of 6 projectiles 60 apart every 2400 ms, alongside a 3-shot spiral
                // that turns 10 degrees per volley every 400 ms, scaled by stat 5.
                logic.Add(new Shoot(0, 0, 6, 60, 2400, 0, Vector2.Zero, owner));
                logic.Add(new ShootSpiral(3, 10, 0, 400, owner));
            }
        }
        public class Passive : TimedGoal
        {
            public Passive(Enemy newOwner) : base(20, 0, newOwner)
            {
                logic.Add(new FollowPlayer(0.16f, 1.5f, owner));
            }
        }
    }
}
