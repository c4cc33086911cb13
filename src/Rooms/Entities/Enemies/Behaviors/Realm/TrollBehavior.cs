/*
 * Builds the behavior filed under key 0x0017, the only one here with several goals. The per-Enemy
 * constructor fills a loot list and adds four TimedGoal subclasses, Follow, Punch, Wave and
 * Charge, at indices 0 to 3. It then selects Follow with SetGoal(0). Each TimedGoal passes two
 * numbers and the owner to its base constructor and lists its own logic entries. The parameterless
 * constructor only registers the factory lambda.
 */
using Humper.Base;
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class TrollBehavior : EnemyBehavior
    {
        public TrollBehavior(Enemy newEnemy) : base(newEnemy)
        {
            // Each value is twice the one at the same position in the other behaviors' lists: 12 ×
            // 0.03 + 0.02 + 0.04 = 0.42.
            loot.Add(new ItemLoot(0x0004, 0.03f));
            loot.Add(new ItemLoot(0x0009, 0.03f));
            loot.Add(new ItemLoot(0x000e, 0.03f));
            loot.Add(new ItemLoot(0x0013, 0.03f));
            loot.Add(new ItemLoot(0x0018, 0.03f));
            loot.Add(new ItemLoot(0x001d, 0.03f));
            loot.Add(new ItemLoot(0x0022, 0.03f));
            loot.Add(new ItemLoot(0x0028, 0.03f));
            loot.Add(new ItemLoot(0x002e, 0.03f));
            loot.Add(new ItemLoot(0x0035, 0.03f));
            loot.Add(new ItemLoot(0x003c, 0.03f));
            loot.Add(new ItemLoot(0x0043, 0.03f));
            loot.Add(new ItemLoot(0x0047, 0.02f));
            loot.Add(new ItemLoot(0x004a, 0.04f));
            // Add order fixes the indices as Follow 0, Punch 1, Wave 2 and Charge 3. Reordering
            // these lines changes which goal SetGoal(0) picks and what every index refers to.
            goals.Add(new Follow(newEnemy));
            goals.Add(new Punch(newEnemy));
            goals.Add(new Wave(newEnemy));
            goals.Add(new Charge(newEnemy));
            SetGoal(0);
        }

        public TrollBehavior()
        {
            GetBehavior.Add(0x0017, (Enemy owner) => new TrollBehavior(owner));
        }

        public class Follow : TimedGoal
        {
            /// <summary>
            /// Across the four goals the second base arguments are 1, 2, 3 and 0. Each equals the
            /// index of the goal added after it, wrapping from Charge back to Follow.
            /// </summary>
            public Follow(Enemy newOwner) : base(200, 1, newOwner)
            {
                logic.Add(new ShootAtPlayer(1, 5, 30, 720, owner: owner));
                logic.Add(new FollowPlayer(0.1f, 2f, owner));
            }
        }

        public class Punch : TimedGoal
        {
            /// <summary>
            /// Uses the same FollowPlayer arguments as Follow, but replaces ShootAtPlayer with a
            /// punch animation entry.
            /// </summary>
            public Punch(Enemy newOwner) : base(6, 2, newOwner)
            {
                logic.Add(new PlayAnimation("punch", 2800, owner: owner));
                logic.Add(new FollowPlayer(0.1f, 2f, owner));
            }
        }

        public class Wave : TimedGoal
        {
            public Wave(Enemy newOwner) : base(15, 3, newOwner)
            {
                // Wave is the only goal here with a single logic entry and no movement entry.
                logic.Add(new ShootAtPlayer(0, 3, 25, 425, owner: owner));
            }
        }

        public class Charge : TimedGoal
        {
            public Charge(Enemy newOwner) : base(15, 0, newOwner)
            {
                // Charge is the only goal that lists FollowPlayer first. Its 0.4f first argument
                // is four times the 0.1f used by Follow and Punch.
                logic.Add(new FollowPlayer(0.4f, 1.7f, owner));
                logic.Add(new PlayAnimation("charge", 28000, owner: owner));
                logic.Add(new Logic.Shoot(2, 0, 3, 120f, 200, owner: owner));
            }
        }
    }
}
