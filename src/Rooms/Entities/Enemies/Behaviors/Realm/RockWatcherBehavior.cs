/*
 * Builds the behavior filed under key 0x000a. The parameterless constructor adds a factory lambda
 * to GetBehavior, and each call builds an instance for one Enemy that fills its loot list, adds
 * one Goal and selects it. Its Goal pairs a Logic.Shoot entry with Wander and has no ShootAtPlayer
 * entry.
 */
using Humper.Base;
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class RockWatcherBehavior : EnemyBehavior
    {
        public RockWatcherBehavior(Enemy newEnemy) : base(newEnemy)
        {
            // This list is shared with RockMonolith and the Goblin behaviors; the 14 values sum to
            // 0.21.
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
            // Runs only after the Goal is added, so index 0 refers to it.
            SetGoal(0);
        }

        /// <summary>
        /// Only the registration happens here; no loot or goals are added.
        /// </summary>
        public RockWatcherBehavior()
        {
            GetBehavior.Add(0x000a, (Enemy owner) => new RockWatcherBehavior(owner));
        }

        public class Goal : EnemyGoal
        {
            public Goal(Enemy newOwner) : base(newOwner)
            {
                logic.Add(new Logic.Shoot(0, 0, 6, 60, 1600, owner: owner));
                logic.Add(new Wander(2, 0.09f, owner));
            }
        }
    }
}
