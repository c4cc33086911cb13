/*
 * Builds the behavior filed under key 0x001a. The parameterless constructor registers a factory
 * lambda, and each call creates an instance tied to one Enemy. That instance fills its loot list,
 * adds one nested Goal and makes it current with SetGoal(0). The Goal holds ShootAtPlayer followed
 * by Wander.
 */
using Humper.Base;
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class HarpyFlayerBehavior : EnemyBehavior
    {
        public HarpyFlayerBehavior(Enemy newEnemy) : base(newEnemy)
        {
            // This is the same list as Bandit. It shares only 0x004a with the Goblin list, and its
            // 0.01 entry is 0x0047 rather than 0x0046.
            loot.Add(new ItemLoot(0x0005, 0.015f));
            loot.Add(new ItemLoot(0x000a, 0.015f));
            loot.Add(new ItemLoot(0x000f, 0.015f));
            loot.Add(new ItemLoot(0x0014, 0.015f));
            loot.Add(new ItemLoot(0x0019, 0.015f));
            loot.Add(new ItemLoot(0x001e, 0.015f));
            loot.Add(new ItemLoot(0x0023, 0.015f));
            loot.Add(new ItemLoot(0x0029, 0.015f));
            loot.Add(new ItemLoot(0x002f, 0.015f));
            loot.Add(new ItemLoot(0x0036, 0.015f));
            loot.Add(new ItemLoot(0x003d, 0.015f));
            loot.Add(new ItemLoot(0x0044, 0.015f));
            loot.Add(new ItemLoot(0x0047, 0.01f));
            loot.Add(new ItemLoot(0x004a, 0.02f));
            goals.Add(new Goal(newEnemy));
            SetGoal(0);
        }

        /// <summary>
        /// Only registers the lambda; no loot or goals are set on this object.
        /// </summary>
        public HarpyFlayerBehavior()
        {
            GetBehavior.Add(0x001a, (Enemy owner) => new HarpyFlayerBehavior(owner));
        }

        public class Goal : EnemyGoal
        {
            public Goal(Enemy newOwner) : base(newOwner)
            {
                logic.Add(new ShootAtPlayer(0, 2, 15, 600, owner: owner));
                logic.Add(new Wander(2, 0.18f, owner));
            }
        }
    }
}
