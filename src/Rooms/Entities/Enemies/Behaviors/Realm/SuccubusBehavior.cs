/*
 * Gives an enemy type the larger loot table shared with the draeling and dragon-rider behaviors,
 * plus a four-stage attack script. The constructor that takes an Enemy adds four goals, and each
 * HealthGoal passes the index of the goal after it. The parameterless constructor registers a
 * per-owner factory under key 50. In the later stages, two Shoot calls fire the same ring from
 * mirrored start offsets, first on the x axis and then on the y axis, along with an animation
 * entry.
 */
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;
using Humper.Base;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm {
    public class SuccubusBehavior : EnemyBehavior {
        /// <summary>
        /// As in the other behaviors, loot comes first, then all four goals, then SetGoal(0) to
        /// pick index 0 in the filled list.
        /// </summary>
        public SuccubusBehavior(Enemy newEnemy) : base(newEnemy) {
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
            loot.Add(new ItemLoot(ItemLoot.ESSENCES, 0.03f));
            loot.Add(new ItemLoot(ItemLoot.ESSENCES, 0.05f));

            loot.Add(new ItemLoot(93, 0.015f));
            loot.Add(new ItemLoot(94, 0.015f));
            loot.Add(new ItemLoot(95, 0.015f));

            // Positions 0 to 3 here must line up with the next-index arguments 1, 2 and 3 passed
            // by One, Two and Three. Four is last and names no next index.
            goals.Add(new One(newEnemy));
            goals.Add(new Two(newEnemy));
            goals.Add(new Three(newEnemy));
            goals.Add(new Four(newEnemy));
            SetGoal(0);
        }

        public SuccubusBehavior() {
            // Key 50 falls between the dragon rider's 49 and the draeling's 51.
            GetBehavior.Add(50, owner => new SuccubusBehavior(owner));
        }

        public class One : HealthGoal {
            /// <summary>
            /// The fraction and index start at 0.80 and 1, then step down to 0.50 and 2 and to 0.25
            /// and 3 in the following stages. count × shootAngle is 6 × 60 = 360.
            /// </summary>
            public One(Enemy newOwner) : base(0.80f, 1, newOwner) {
                logic.Add(new Shoot(0, count: 6, shootAngle: 60, fixedAngle: 600, owner: owner));
                logic.Add(new Wander(2, 0.125f, owner));
            }
        }

        public class Two : HealthGoal {
            public Two(Enemy newOwner) : base(0.50f, 2, newOwner) {
                // 5 × 72 = 360 keeps the same full product as the six-shot ring in One. This
                // ShootAtPlayer also takes a fifth positional argument, 200.
                logic.Add(new Shoot(0, count: 5, shootAngle: 72, fixedAngle: 1000, owner: owner));
                logic.Add(new ShootAtPlayer(1, 3, 15, 600, 200, owner: owner));
                logic.Add(new FollowPlayer(0.1f, 4, owner));
            }
        }

        public class Three : HealthGoal {
            public Three(Enemy newOwner) : base(0.25f, 3, newOwner) {
                // This Shoot and the next are identical except for startOffset (5, 0) versus (-5,
                // 0). The result is two copies of the same 5 × 72 ring placed symmetrically on the
                // x axis.
                logic.Add(new Shoot(1, count: 5, shootAngle: 72, fixedAngle: 1000, owner: owner, startOffset: new Vector2(5, 0)));
                logic.Add(new Shoot(1, count: 5, shootAngle: 72, fixedAngle: 1000, owner: owner, startOffset: new Vector2(-5, 0)));
                // Three and Four both add the same PlayAnimation("attack", 1200) alongside their
                // paired Shoot calls.
                logic.Add(new PlayAnimation("attack", 1200, owner: owner));
                logic.Add(new Wander(2, 0.08f, owner));
            }
        }

        public class Four : EnemyGoal {
            public Four(Enemy newOwner) : base(newOwner) {
                // This Shoot has an extra second positional argument, 45, that the other stages
                // lack. Its pair below differs only in offset: (0, 5) versus (0, -5) mirrors on
                // the y axis instead of the x axis used in Three.
                logic.Add(new Shoot(2, 45, count: 4, shootAngle: 90, fixedAngle: 1000, owner: owner, startOffset: new Vector2(0, 5)));
                logic.Add(new Shoot(2, 45, count: 4, shootAngle: 90, fixedAngle: 1000, owner: owner, startOffset: new Vector2(0, -5)));
                logic.Add(new PlayAnimation("attack", 1200, owner: owner));
                // Wander keeps 2 and 0.08 from Three, so the last two stages differ only in their
                // Shoot arguments.
                logic.Add(new Wander(2, 0.08f, owner));
            }
        }
    }
}
