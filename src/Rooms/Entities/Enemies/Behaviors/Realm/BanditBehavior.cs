/*
 * Builds the enemy behavior that is filed under key 0x0018. The parameterless constructor
 * registers a factory lambda in GetBehavior, and each call of that lambda creates a fresh instance
 * for one Enemy. That instance fills its loot list, adds a single nested Goal and selects it. The
 * Goal holds a ShootAtPlayer entry followed by a Wander entry.
 */
using Humper.Base;
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class BanditBehavior : EnemyBehavior
    {
        public BanditBehavior(Enemy newEnemy) : base(newEnemy)
        {
            // The 14 float values sum to 12 × 0.015 + 0.01 + 0.02 = 0.21.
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
            // Runs after goals.Add, so index 0 is the Goal just added.
            SetGoal(0);
        }

        public BanditBehavior()
        {
            GetBehavior.Add(0x0018, (Enemy owner) => new BanditBehavior(owner));
        }

        public class Goal : EnemyGoal
        {
            public Goal(Enemy newOwner) : base(newOwner)
            {
                logic.Add(new ShootAtPlayer(0, 1, 0, 220, owner: owner));
                logic.Add(new Wander(2, 0.23f, owner));
            }
        }
    }
}
