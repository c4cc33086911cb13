/*
 * Gives a second enemy type the same loot table as the draeling behavior and its own three-stage
 * attack script. The constructor that takes an Enemy fills the loot and goals lists before calling
 * SetGoal(0). The parameterless constructor registers a factory under key 49 in GetBehavior. The
 * stages differ from the draeling only in the logic each nested goal adds.
 */
using Database;
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;
using Humper.Base;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm {
    public class InfernalDragonRiderBehavior : EnemyBehavior {
        /// <summary>
        /// The order of steps is loot, goals, then SetGoal(0), and it must stay that way because
        /// the selection indexes the already-filled goals list.
        /// </summary>
        public InfernalDragonRiderBehavior(Enemy newEnemy) : base(newEnemy) {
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
            // The ESSENCES constant appears in three distinct entries, with floats 0.02, 0.03 and
            // 0.05.
            loot.Add(new ItemLoot(ItemLoot.ESSENCES, 0.03f));
            loot.Add(new ItemLoot(ItemLoot.ESSENCES, 0.05f));

            loot.Add(new ItemLoot(93, 0.015f));
            loot.Add(new ItemLoot(94, 0.015f));
            loot.Add(new ItemLoot(95, 0.015f));

            // The HealthGoal index arguments point at these positions: One passes 1, which is
            // Two's slot, and Two passes 2, which is Three's slot. Changing this order would break
            // that link.
            goals.Add(new One(newEnemy));
            goals.Add(new Two(newEnemy));
            goals.Add(new Three(newEnemy));
            SetGoal(0);
        }

        public InfernalDragonRiderBehavior() {
            // Each registered lambda makes a new behavior per owner, so enemies with key 49 never
            // share loot or goal lists.
            GetBehavior.Add(49, owner => new InfernalDragonRiderBehavior(owner));
        }

        public class One : HealthGoal {
            /// <summary>
            /// The fraction 0.70 and next index 1 match the draeling's first stage. Only the logic
            /// entries differ.
            /// </summary>
            public One(Enemy newOwner) : base(0.70f, 1, newOwner) {
                logic.Add(new ShootAtPlayer(2, 4, 400, 250, owner: owner));
                logic.Add(new FollowPlayer(0.125f, 4, owner));
            }
        }

        public class Two : HealthGoal {
            public Two(Enemy newOwner) : base(0.40f, 2, newOwner) {
                logic.Add(new ShootAtPlayer(1, 1, 0, 400, owner: owner));
                // In this stage the only attack is a single ShootAtPlayer, and Wander replaces the
                // FollowPlayer used by One and Three.
                logic.Add(new Wander(2, 0.2f, owner));
            }
        }

        public class Three : EnemyGoal {
            public Three(Enemy newOwner) : base(newOwner) {
                // 4 × 90 = 360 for count times shootAngle. Two ShootAtPlayer entries follow with
                // different argument sets (0, 3, 15, 600 and 2, 4, 10, 350).
                logic.Add(new Shoot(1, count: 4, shootAngle: 90, fixedAngle: 400, owner: owner));
                logic.Add(new ShootAtPlayer(0, 3, 15, 600, owner: owner));
                logic.Add(new ShootAtPlayer(2, 4, 10, 350, owner: owner));
                logic.Add(new FollowPlayer(0.125f, 4, owner));
            }
        }
    }
}
