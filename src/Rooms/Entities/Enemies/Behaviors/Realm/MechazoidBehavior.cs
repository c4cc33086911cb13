/*
 * Defines a three-stage enemy: two HealthGoal stages given 0.7f and 0.4f, then a final EnemyGoal.
 * It uses the same 25-entry loot table as the other Realm behaviors. The parameterless constructor
 * registers a factory under key 44 in GetBehavior. The Enemy constructor fills loot and goals
 * before SetGoal(0) selects One.
 */
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Humper.Base;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class MechazoidBehavior : EnemyBehavior
    {
        public MechazoidBehavior(Enemy newEnemy) : base(newEnemy)
        {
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
            // Goals are added in index order 0, 1, 2. The second HealthGoal argument of One (1)
            // and of Two (2) equals the index of the goal listed after each.
            goals.Add(new One(newEnemy));
            goals.Add(new Two(newEnemy));
            goals.Add(new Three(newEnemy));
            // This must follow the Add calls so that index 0 exists.
            SetGoal(0);
        }

        public MechazoidBehavior()
        {
            // Only registers the factory under key 44; the instance built here gets no loot or
            // goals.
            GetBehavior.Add(44, (owner) => new MechazoidBehavior(owner));
        }

        public class One : HealthGoal
        {
            public One(Enemy newOwner) : base(0.7f, 1, newOwner)
            {
                // 4 shots at 90f spacing give 4 × 90f = 360, a full ring fired alongside the
                // spiral.
                logic.Add(new Shoot(0, 0f, 4, 90f, 400, 0, Vector2.Zero, owner));
                logic.Add(new ShootSpiral(4, 30, 2, 400, owner));
            }
        }

        public class Two : HealthGoal
        {
            public Two(Enemy newOwner) : base(0.4f, 2, newOwner)
            {
                // Two runs an animation next to its attacks and trades wandering for a slow
                // FollowPlayer.
                logic.Add(new PlayAnimation("attack", 1200, 0, owner));
                logic.Add(new ShootAtPlayer(1, 3, 30f, 1000, 200, Vector2.Zero, owner));
                // This ring uses the same arguments as One's ring except the second one, which is
                // 45f here and 0f in One.
                logic.Add(new Shoot(0, 45f, 4, 90f, 400, 0, Vector2.Zero, owner));
                logic.Add(new FollowPlayer(0.05f, 4, owner));
            }
        }

        public class Three : EnemyGoal
        {
            public Three(Enemy newOwner) : base(newOwner)
            {
                // Three is a plain EnemyGoal with no threshold or goal index, the last entry in
                // goals.
                logic.Add(new Wander(3, 0.1f, owner));
                logic.Add(new ShootSpiral(4, 20, 0, 400, owner));
                logic.Add(new ShootAtPlayer(1, 4, 90f, 1000, 0, Vector2.Zero, owner));
            }
        }
    }
}
