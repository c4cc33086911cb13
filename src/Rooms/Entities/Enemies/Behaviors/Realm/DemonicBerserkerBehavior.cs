/*
 * Sets up a two-stage enemy: a 25-entry loot table, a HealthGoal stage that fires a ring and aimed
 * shots while wandering, and a final stage that fires two aimed volleys while chasing the player.
 * The parameterless constructor only registers a factory under key 48. The Enemy constructor fills
 * the loot and goal lists, then selects goal 0.
 */
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Humper.Base;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class DemonicBerserkerBehavior : EnemyBehavior
    {
        public DemonicBerserkerBehavior(Enemy newEnemy) : base(newEnemy)
        {
            // These 25 entries match the other Realm behaviors' tables. ESSENCES is added three
            // times, with 0.02f, 0.03f and 0.05f, and each call adds its own list entry.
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
            loot.Add(new ItemLoot(ItemLoot.ESSENCES, 0.02f));
            loot.Add(new ItemLoot(ItemLoot.ESSENCES, 0.03f));
            loot.Add(new ItemLoot(ItemLoot.ESSENCES, 0.05f));
            loot.Add(new ItemLoot(93, 0.015f));
            loot.Add(new ItemLoot(94, 0.015f));
            loot.Add(new ItemLoot(95, 0.015f));

            // Goals go in at indexes 0 and 1. One passes 1 as its second HealthGoal argument,
            // which is Two's index here.
            goals.Add(new One(newEnemy));
            goals.Add(new Two(newEnemy));
            // SetGoal(0) comes after both Add calls, so index 0 already exists.
            SetGoal(0);
        }

        public DemonicBerserkerBehavior()
        {
            // This constructor builds no loot or goals; it only adds a factory keyed 48 to
            // GetBehavior, which calls the Enemy constructor to make a fresh behavior for each
            // owner.
            GetBehavior.Add(48, (owner) => new DemonicBerserkerBehavior(owner));
        }

        public class One : HealthGoal
        {
            public One(Enemy newOwner) : base(0.5f, 1, newOwner)
            {
                // 6 shots at 60f spacing give 6 × 60f = 360, one full ring.
                logic.Add(new Shoot(0, 0f, 6, 60f, 700, 0, Vector2.Zero, owner));
                logic.Add(new ShootAtPlayer(1, 1, 0f, 925, 0, Vector2.Zero, owner));
                logic.Add(new Wander(2, 0.125f, owner));
            }
        }

        public class Two : EnemyGoal
        {
            public Two(Enemy newOwner) : base(newOwner)
            {
                // Two is a plain EnemyGoal built with no threshold or goal index, unlike One.
                logic.Add(new ShootAtPlayer(1, 3, 15f, 1000, 200, Vector2.Zero, owner));
                logic.Add(new ShootAtPlayer(0, 5, 30f, 400, 0, Vector2.Zero, owner));
                logic.Add(new FollowPlayer(0.1f, 4, owner));
            }
        }
    }
}
