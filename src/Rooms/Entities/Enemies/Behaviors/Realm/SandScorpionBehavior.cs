/*
 * Gives a single-stage enemy type the shared fourteen-entry loot table and one goal of
 * ShootAtPlayer plus FollowPlayer. The parameterless constructor registers a per-owner factory
 * under key 13.
 */
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm {
    public class SandScorpionBehavior : EnemyBehavior {
        /// <summary>
        /// The loot must be filled and the goal added before SetGoal(0), which selects the only
        /// goal in the list.
        /// </summary>
        public SandScorpionBehavior(Enemy newEnemy) : base(newEnemy) {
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
            goals.Add(new Goal(newEnemy));
            SetGoal(0);
        }

        public SandScorpionBehavior() {
            // Key 13 sits between the mite's 12 and the serpent's 15, and no two of the behaviors
            // here register the same key.
            GetBehavior.Add(13, owner => new SandScorpionBehavior(owner));
        }

        public class Goal : EnemyGoal {
            public Goal(Enemy newOwner) : base(newOwner) {
                logic.Add(new ShootAtPlayer(0, 1, 10, 800, owner: owner));
                // The ShootAtPlayer values match the hunter's, but this goal follows with 0.125
                // and 2 instead of wandering.
                logic.Add(new FollowPlayer(0.125f, 2, owner));
            }
        }
    }
}
