/*
 * Sets up one enemy type's loot table and a three-stage attack script. The constructor that takes
 * an Enemy fills the inherited loot and goals lists and then calls SetGoal(0). The parameterless
 * constructor only registers a factory under key 51 in GetBehavior, and that factory builds a
 * fresh instance for a given owner. Each nested goal class pushes its own shooting and movement
 * logic into its inherited logic list when constructed, so all three stages exist from the moment
 * the behavior is built.
 */
using Database;
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;
using Humper.Base;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm {
    public class DraelingBehavior : EnemyBehavior {
        /// <summary>
        /// Builds the per-enemy instance in a fixed order: loot, then goals, then the goal
        /// selection. SetGoal(0) indexes into a goals list that has to be filled before it runs.
        /// </summary>
        public DraelingBehavior(Enemy newEnemy) : base(newEnemy) {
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

            //Essences
            loot.Add(new ItemLoot(ItemLoot.ESSENCES, 0.02f));
            // Three separate entries share the ESSENCES constant, each with its own float (0.02,
            // 0.03, 0.05), rather than one merged entry.
            loot.Add(new ItemLoot(ItemLoot.ESSENCES, 0.03f));
            loot.Add(new ItemLoot(ItemLoot.ESSENCES, 0.05f));

            loot.Add(new ItemLoot(93, 0.015f));
            loot.Add(new ItemLoot(94, 0.015f));
            loot.Add(new ItemLoot(95, 0.015f));

            // List positions matter here: One is index 0, Two index 1 and Three index 2. The
            // integer passed to each HealthGoal base (1 for One, 2 for Two) equals the position of
            // the goal that follows it, so reordering or inserting entries would put those numbers
            // out of step.
            goals.Add(new One(newEnemy));
            goals.Add(new Two(newEnemy));
            goals.Add(new Three(newEnemy));
            SetGoal(0);
        }

        public DraelingBehavior() {
            GetBehavior.Add(51, owner => new DraelingBehavior(owner));
        }

        public class One : HealthGoal {
            /// <summary>
            /// The base takes a fraction (0.70) and the index of the next goal in the owner's list.
            /// Two passes 0.40 and 2, so the fractions fall as the index rises.
            /// </summary>
            public One(Enemy newOwner) : base(0.70f, 1, newOwner) {
                logic.Add(new ShootAtPlayer(0, 5, 10, 500, owner: owner));
                logic.Add(new FollowPlayer(0.125f, 4, owner));
            }
        }

        public class Two : HealthGoal {
            public Two(Enemy newOwner) : base(0.40f, 2, newOwner) {
                // count times shootAngle is 4 × 90 = 360, the same product used by the four-shot
                // Shoot in Three.
                logic.Add(new Shoot(1, count: 4, shootAngle: 90, fixedAngle: 400, owner: owner));
                logic.Add(new ShootAtPlayer(2, 1, 0, 600, owner: owner));
                logic.Add(new Wander(2, 0.22f, owner));
            }
        }

        public class Three : EnemyGoal {
            /// <summary>
            /// This last stage is the only one built on EnemyGoal, with no fraction and no next
            /// index, so no further goal is named from here.
            /// </summary>
            public Three(Enemy newOwner) : base(newOwner) {
                logic.Add(new Shoot(0, count: 4, shootAngle: 90, fixedAngle: 350, owner: owner));
                logic.Add(new ShootSpiral(7, 13, 3, 350, owner));
                logic.Add(new ShootAtPlayer(2, 3, 1200, 600, owner: owner));
                logic.Add(new FollowPlayer(0.125f, 4, owner));
            }
        }
    }
}
