/*
 * Builds the behavior filed under key 0x0007. GetBehavior gets a lambda from the parameterless
 * constructor, and each lambda call creates a new instance for one Enemy. That instance fills its
 * loot list, adds one nested Goal and selects it with SetGoal(0). The Goal pairs a ShootAtPlayer
 * entry with a FollowPlayer entry.
 */
using Humper.Base;
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class GoblinBrawlerBehavior : EnemyBehavior
    {
        public GoblinBrawlerBehavior(Enemy newEnemy) : base(newEnemy)
        {
            // GoblinSpearman, GoblinWarrior, RockMonolith and RockWatcher use the same ids and
            // values, and the values sum to 0.21.
            loot.Add(new ItemLoot(0x0002, 0.015f));
            loot.Add(new ItemLoot(0x0007, 0.015f));
            loot.Add(new ItemLoot(0x000c, 0.015f));
            loot.Add(new ItemLoot(0x0011, 0.015f));
            loot.Add(new ItemLoot(0x0016, 0.015f));
            loot.Add(new ItemLoot(0x001b, 0.015f));
            loot.Add(new ItemLoot(0x0020, 0.015f));
            loot.Add(new ItemLoot(0x0026, 0.015f));
            loot.Add(new ItemLoot(0x002c, 0.015f));
            loot.Add(new ItemLoot(0x0033, 0.015f));
            loot.Add(new ItemLoot(0x003a, 0.015f));
            loot.Add(new ItemLoot(0x0041, 0.015f));
            loot.Add(new ItemLoot(0x0046, 0.01f));
            loot.Add(new ItemLoot(0x004a, 0.02f));
            goals.Add(new Goal(newEnemy));
            SetGoal(0);
        }

        /// <summary>
        /// Passes no Enemy to a base constructor, so the object built here gets no loot or goals
        /// from this class; its effect is the registration.
        /// </summary>
        public GoblinBrawlerBehavior()
        {
            GetBehavior.Add(0x0007, (Enemy owner) => new GoblinBrawlerBehavior(owner));
        }

        public class Goal : EnemyGoal
        {
            public Goal(Enemy newOwner) : base(newOwner)
            {
                logic.Add(new ShootAtPlayer(0, 2, 10, 980, owner: owner));
                logic.Add(new FollowPlayer(0.25f, 1.5f, owner));
            }
        }
    }
}
