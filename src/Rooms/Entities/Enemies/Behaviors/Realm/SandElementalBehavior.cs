/*
 * Gives a single-stage enemy type a fourteen-entry loot table and one goal that runs ShootSpiral
 * and FollowPlayer together. The parameterless constructor registers a per-owner factory under key
 * 16.
 */
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm {
    public class SandElementalBehavior : EnemyBehavior {
        /// <summary>
        /// The loot table is identical to those of the other four single-goal sand behaviors. Only
        /// the registration key and the goal's logic set this behavior apart.
        /// </summary>
        public SandElementalBehavior(Enemy newEnemy) : base(newEnemy) {
            loot.Add(new ItemLoot(3, 0.015f));
            loot.Add(new ItemLoot(8, 0.015f));
            loot.Add(new ItemLoot(13, 0.015f));
            loot.Add(new ItemLoot(18, 0.015f));
            loot.Add(new ItemLoot(23, 0.015f));
            loot.Add(new ItemLoot(28, 0.015f));
            loot.Add(new ItemLoot(33, 0.015f));
            loot.Add(new ItemLoot(39, 0.015f));
            loot.Add(new ItemLoot(45, 0.015f));
            loot.Add(new ItemLoot(52, 0.015f));
            loot.Add(new ItemLoot(59, 0.015f));
            loot.Add(new ItemLoot(66, 0.015f));
            loot.Add(new ItemLoot(70, 0.01f));
            loot.Add(new ItemLoot(74, 0.02f));
            // There is exactly one goal, so SetGoal(0) is the only valid index.
            goals.Add(new Goal(newEnemy));
            SetGoal(0);
        }

        public SandElementalBehavior() {
            GetBehavior.Add(16, owner => new SandElementalBehavior(owner));
        }

        public class Goal : EnemyGoal {
            public Goal(Enemy newOwner) : base(newOwner) {
                // ShootSpiral gets 5, 10, 0, 200, and FollowPlayer gets 0.125 and 3.
                logic.Add(new ShootSpiral(5, 10, 0, 200, owner));
                logic.Add(new FollowPlayer(0.125f, 3, owner));
            }
        }
    }
}
