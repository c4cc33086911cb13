/*
 * Sets up the enemy behavior registered under key 36: the shared drop table plus one goal that
 * never changes. That goal runs two logic entries side by side, shooting at the player while
 * following the player. The parameterless constructor only stores a factory in GetBehavior. The
 * factory calls the other constructor for each enemy, which fills loot and goals and then selects
 * goal 0.
 */
using Worker.Rooms.Entities.Loots;
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class DemonCultistBehavior : EnemyBehavior
    {
        public DemonCultistBehavior(Enemy newEnemy) : base(newEnemy)
        {
            // Same id/float loot pairs as the other behaviors here; changing one file's list
            // leaves the others untouched.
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
            // Goal is the only entry, so SetGoal(0) always selects it.
            goals.Add(new Goal(newEnemy));
            SetGoal(0);
        }

        /// <summary>
        /// Plain EnemyGoal with no Condition override of its own.
        /// </summary>
        public class Goal : EnemyGoal
        {
            public Goal(Enemy newOwner) : base(newOwner)
            {
                // Both logic entries are added to the same goal, so shooting and following belong
                // to one state rather than alternating.
                logic.Add(new ShootAtPlayer(0, 3, 26f, 550, 0, Humper.Base.Vector2.Zero, owner));
                logic.Add(new FollowPlayer(0.2f, 1.5f, owner));
            }
        }

        /// <summary>
        /// Registers key 36; the lambda defers building the full behavior until an Enemy is
        /// supplied.
        /// </summary>
        public DemonCultistBehavior() : base()
        {
            GetBehavior.Add(36, (Enemy owner) => new DemonCultistBehavior(owner));
        }
    }
}
