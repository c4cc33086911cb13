/*
 * Builds a four-stage enemy: two HealthGoal stages given 0.9f and 0.75f, followed by two TimedGoal
 * stages that are each given 220. The parameterless constructor registers key 41. The Enemy
 * constructor fills the shared 25-entry loot table, adds the goals in index order and selects goal
 * 0. One, Two and Three each pass the index of the goal that follows them. Four passes 2 in that
 * same position, which is Two's index.
 */
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Humper.Base;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class PrehistoricPixelsaurusBehavior : EnemyBehavior
    {
        public PrehistoricPixelsaurusBehavior(Enemy newEnemy) : base(newEnemy)
        {
            loot.Add(new ItemLoot(36, 0.05f));
            loot.Add(new ItemLoot(42, 0.05f));
            loot.Add(new ItemLoot(48, 0.05f));
            loot.Add(new ItemLoot(90, 0.05f));
            loot.Add(new ItemLoot(91, 0.05f));
            loot.Add(new ItemLoot(92, 0.05f));
            loot.Add(new ItemLoot(88, 0.05f));
            loot.Add(new ItemLoot(87, 0.05f));
            loot.Add(new ItemLoot(89, 0.05f));
            loot.Add(new ItemLoot(72, 0.01f));
            loot.Add(new ItemLoot(74, 0.02f));
            loot.Add(new ItemLoot(75, 0.02f));
            loot.Add(new ItemLoot(76, 0.02f));
            loot.Add(new ItemLoot(77, 0.02f));
            loot.Add(new ItemLoot(78, 0.02f));
            loot.Add(new ItemLoot(79, 0.02f));
            loot.Add(new ItemLoot(80, 0.02f));
            loot.Add(new ItemLoot(81, 0.02f));
            loot.Add(new ItemLoot(82, 0.02f));
            loot.Add(new ItemLoot(ItemLoot.ESSENCES, 0.02f));
            loot.Add(new ItemLoot(ItemLoot.ESSENCES, 0.03f));
            loot.Add(new ItemLoot(ItemLoot.ESSENCES, 0.05f));
            loot.Add(new ItemLoot(93, 0.015f));
            loot.Add(new ItemLoot(94, 0.015f));
            loot.Add(new ItemLoot(95, 0.015f));

            // The list order fixes the indexes 0–3 that the goals' second arguments refer to.
            goals.Add(new One(newEnemy));
            goals.Add(new Two(newEnemy));
            goals.Add(new Three(newEnemy));
            goals.Add(new Four(newEnemy));
            SetGoal(0);
        }

        /// <summary>
        /// This empty override replaces OnDeath for this enemy, and base.OnDeath is not called.
        /// </summary>
        public override void OnDeath()
        {

        }

        public PrehistoricPixelsaurusBehavior()
        {
            // Only registers the factory under key 41; no goals are built for this instance.
            GetBehavior.Add(41, (owner) => new PrehistoricPixelsaurusBehavior(owner));
        }

        public class One : HealthGoal
        {
            public One(Enemy newOwner) : base(0.9f, 1, newOwner)
            {
                // One wanders while firing a spiral. Four reuses the same spiral arguments (3, 10,
                // 0, 400).
                logic.Add(new ShootSpiral(3, 10, 0, 400, owner));
                logic.Add(new Wander(2, 0.1f, owner));
            }
        }

        public class Two : HealthGoal
        {
            public Two(Enemy newOwner) : base(0.75f, 2, newOwner)
            {
                // Both Shoot entries use 1200. The second one has 90f where the first has 0f, and
                // 600 (half of 1200) where the first has 0. If 1200 is a period, the second fires
                // midway between bursts of the first.
                logic.Add(new Shoot(0, 0f, 3, 180f, 1200, 0, Vector2.Zero, owner));
                logic.Add(new Shoot(2, 90f, 3, 180f, 1200, 600, Vector2.Zero, owner));
                logic.Add(new PlayAnimation("attack", 1200, 0, owner));
                logic.Add(new Wander(2, 0.1f, owner));
            }
        }

        public class Three : TimedGoal
        {
            /// <summary>
            /// 220 is the first TimedGoal argument; the parentheses around it change nothing.
            /// </summary>
            public Three(Enemy newOwner) : base((220), 3, newOwner)
            {
                // The five aimed volleys grow by two shots each (1, 3, 5, 7, 9). Their last
                // numeric argument steps by 800 (0, 800, 1600, 2400, 3200). Five steps of 800 make
                // 4000, the value all five share, so the offsets are spread evenly across it.
                logic.Add(new ShootAtPlayer(1, 1, 30f, 4000, 0, Vector2.Zero, owner));
                logic.Add(new ShootAtPlayer(1, 3, 30f, 4000, 800, Vector2.Zero, owner));
                logic.Add(new ShootAtPlayer(1, 5, 30f, 4000, 1600, Vector2.Zero, owner));
                logic.Add(new ShootAtPlayer(1, 7, 30f, 4000, 2400, Vector2.Zero, owner));
                logic.Add(new ShootAtPlayer(1, 9, 30f, 4000, 3200, Vector2.Zero, owner));
                // Same animation call as Two, kept alongside the staggered volleys.
                logic.Add(new PlayAnimation("attack", 1200, 0, owner));
                logic.Add(new Wander(2, 0.1f, owner));
            }
        }

        public class Four : TimedGoal
        {
            public Four(Enemy newOwner) : base((220), 2, newOwner)
            {
                logic.Add(new ShootSpiral(3, 10, 0, 400, owner));
                // Four chases the player instead of wandering and adds a small aimed spread next
                // to One's spiral.
                logic.Add(new ShootAtPlayer(2, 3, 40f, 600, 0, Vector2.Zero, owner));
                logic.Add(new FollowPlayer(0.1f, 2, owner));
            }
        }
    }
}
