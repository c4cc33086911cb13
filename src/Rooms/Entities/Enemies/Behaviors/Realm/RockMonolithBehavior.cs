/*
 * Builds the behavior filed under key 0x000b. The parameterless constructor registers the factory,
 * and each factory call creates a fresh instance per Enemy with its own loot list and a single
 * selected Goal. Its Goal holds only a ShootAtPlayer entry, with no Wander or FollowPlayer entry.
 */
using Humper.Base;
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class RockMonolithBehavior : EnemyBehavior
    {
        public RockMonolithBehavior(Enemy newEnemy) : base(newEnemy)
        {
            // This is the same list as the Goblin behaviors, with a sum of 12 × 0.015 + 0.01 +
            // 0.02 = 0.21.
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
            // Follows goals.Add so index 0 exists when it is selected.
            SetGoal(0);
        }

        public RockMonolithBehavior()
        {
            // Registers under key 0x000b, which differs from every other key used in these files.
            GetBehavior.Add(0x000b, (Enemy owner) => new RockMonolithBehavior(owner));
        }

        public class Goal : EnemyGoal
        {
            public Goal(Enemy newOwner) : base(newOwner)
            {
                logic.Add(new ShootAtPlayer(0, 1, 0, 1400, owner: owner));
            }
        }
    }
}
