/*
 * Sets up the enemy behavior registered under key 39: the common drop table and one goal. That
 * goal holds a FollowPlayer and six ShootAtPlayer entries. The six differ only in a stepped
 * pattern of arguments, so they act as one staged volley. As in the sibling files, the
 * parameterless constructor only registers a factory in GetBehavior. The other constructor fills
 * loot and goals for one enemy and selects goal 0.
 */
using Worker.Rooms.Entities.Loots;
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class DemonRavagerBehavior : EnemyBehavior
    {
        public DemonRavagerBehavior(Enemy newEnemy) : base(newEnemy)
        {
            loot.Add(new ItemLoot(75, 0.003f));
            loot.Add(new ItemLoot(76, 0.003f));
            loot.Add(new ItemLoot(77, 0.003f));
            loot.Add(new ItemLoot(78, 0.003f));
            loot.Add(new ItemLoot(79, 0.003f));
            loot.Add(new ItemLoot(80, 0.003f));
            loot.Add(new ItemLoot(81, 0.003f));
            loot.Add(new ItemLoot(82, 0.003f));
            loot.Add(new ItemLoot(36, 0.015f));
            loot.Add(new ItemLoot(42, 0.015f));
            loot.Add(new ItemLoot(48, 0.015f));
            loot.Add(new ItemLoot(90, 0.015f));
            loot.Add(new ItemLoot(91, 0.015f));
            loot.Add(new ItemLoot(92, 0.015f));
            loot.Add(new ItemLoot(88, 0.015f));
            loot.Add(new ItemLoot(87, 0.015f));
            loot.Add(new ItemLoot(89, 0.015f));
            loot.Add(new ItemLoot(72, 0.01f));
            loot.Add(new ItemLoot(74, 0.02f));
            loot.Add(new ItemLoot(93, 0.015f));
            loot.Add(new ItemLoot(94, 0.015f));
            loot.Add(new ItemLoot(95, 0.015f));
            // Single goal, selected immediately.
            goals.Add(new Goal(newEnemy));
            SetGoal(0);
        }

        public class Goal : EnemyGoal
        {
            public Goal(Enemy newOwner) : base(newOwner)
            {
                // Added first, ahead of the six shooters, within the same goal.
                logic.Add(new FollowPlayer(0.19f, 3f, owner));
                // The second argument rises from 1 to 6 across these six lines, and the third from
                // 0 to 60. The third always equals 12 × (second − 1); for example, 5 gives 48.
                logic.Add(new ShootAtPlayer(0, 1, 0, 2400, 0, Humper.Base.Vector2.Zero, owner));
                // The fourth argument is 2400 in each entry, while the fifth steps by 400 (0, 400
                // … 2000). Six steps of 400 make exactly 2400, so the fifth values are spread
                // evenly over the shared fourth.
                logic.Add(new ShootAtPlayer(0, 2, 12f, 2400, 400, Humper.Base.Vector2.Zero, owner));
                logic.Add(new ShootAtPlayer(0, 3, 24f, 2400, 800, Humper.Base.Vector2.Zero, owner));
                logic.Add(new ShootAtPlayer(0, 4, 36f, 2400, 1200, Humper.Base.Vector2.Zero, owner));
                logic.Add(new ShootAtPlayer(0, 5, 48f, 2400, 1600, Humper.Base.Vector2.Zero, owner));
                logic.Add(new ShootAtPlayer(0, 6, 60f, 2400, 2000, Humper.Base.Vector2.Zero, owner));
            }
        }

        public DemonRavagerBehavior() : base()
        {
            // Registers key 39 for the factory lookup.
            GetBehavior.Add(39, (Enemy owner) => new DemonRavagerBehavior(owner));
        }
    }
}
