/*
 * Gives a single-stage enemy type the shared fourteen-entry loot table and one goal of
 * ShootAtPlayer plus FollowPlayer. The parameterless constructor registers a per-owner factory
 * under key 12.
 */
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm {
    public class SandMiteBehavior : EnemyBehavior {
        /// <summary>
        /// Every entry uses 0.015 except item 70 at 0.01 and item 74 at 0.02. The same numbers
        /// appear in all five sand behaviors.
        /// </summary>
        public SandMiteBehavior(Enemy newEnemy) : base(newEnemy) {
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
            // Only one goal is added, so index 0 in SetGoal is the only one that exists.
            goals.Add(new Goal(newEnemy));
            SetGoal(0);
        }

        public SandMiteBehavior() {
            GetBehavior.Add(12, owner => new SandMiteBehavior(owner));
        }

        public class Goal : EnemyGoal {
            public Goal(Enemy newOwner) : base(newOwner) {
                logic.Add(new ShootAtPlayer(0, 3, 20, 1000, owner: owner));
                // FollowPlayer gets 0.15 and 1.5 here, where the other sand behaviors that follow
                // use 0.125 with 2 or 3.
                logic.Add(new FollowPlayer(0.15f, 1.5f, owner));
            }
        }
    }
}
