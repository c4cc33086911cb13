/*
 * Defines a four-stage enemy: HealthGoals given 0.75f, 0.5f and 0.25f, followed by a final
 * EnemyGoal. The last two stages add SpawnEnemy entries placed around the enemy. Its loot table is
 * the shared 25 entries plus item 85 at 0.0007f, well below the 0.01f minimum of the rest. The
 * parameterless constructor registers key 40. The Enemy constructor builds loot and goals and then
 * calls SetGoal(0).
 */
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Humper.Base;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class VexiaBehavior : EnemyBehavior
    {
        public VexiaBehavior(Enemy newEnemy) : base(newEnemy)
        {
            // Item 85 is listed first. At 0.0007f its value is roughly a fourteenth of the
            // next-smallest, 0.01f.
            loot.Add(new ItemLoot(85, 0.0007f));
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
            // HighHealth, MediumHealth and HalfHealth pass 1, 2 and 3, matching the index of the
            // goal added after each. LowHealth is last and takes no index.
            goals.Add(new HighHealth(newEnemy));
            goals.Add(new MediumHealth(newEnemy));
            goals.Add(new HalfHealth(newEnemy));
            goals.Add(new LowHealth(newEnemy));
            SetGoal(0);
        }

        public VexiaBehavior()
        {
            // Only registers the factory under key 40 in GetBehavior.
            GetBehavior.Add(40, (owner) => new VexiaBehavior(owner));
        }

        public class HighHealth : HealthGoal
        {
            public HighHealth(Enemy newOwner) : base(0.75f, 1, newOwner)
            {
                // The first stage pairs a narrow aimed spread with wandering. Later stages switch
                // to following the player.
                logic.Add(new ShootAtPlayer(0, 4, 10f, 320, 0, Vector2.Zero, owner));
                logic.Add(new Wander(2, 0.125f, owner));
            }
        }

        public class MediumHealth : HealthGoal
        {
            public MediumHealth(Enemy newOwner) : base(0.5f, 2, newOwner)
            {
                logic.Add(new ShootAtPlayer(1, 5, 36f, 1200, 0, Vector2.Zero, owner));
                logic.Add(new FollowPlayer(0.16f, 2, owner));
            }
        }

        public class HalfHealth : HealthGoal
        {
            public HalfHealth(Enemy newOwner) : base(0.25f, 3, newOwner)
            {
                // 10 shots at 36f spacing give 10 × 36f = 360, a full ring.
                logic.Add(new Shoot(2, 0f, 10, 36f, 1000, 0, Vector2.Zero, owner));
                logic.Add(new ShootSpiral(5, 5, 1, 200, owner));
                logic.Add(new FollowPlayer(0.165f, 2, owner));
                // owner.Position is read while this goal is built, and that happens inside the
                // VexiaBehavior constructor. The coordinates handed to SpawnEnemy below are
                // therefore computed from where the enemy stood at that moment.
                Vector2 pos = owner.Position;
                // Four spawns of enemy 31 form a plus shape 6 units from that position: (+6, 0),
                // (−6, 0), (0, +6) and (0, −6).
                logic.Add(new SpawnEnemy(31, new Vector2(pos.X + 6, pos.Y), 10000000, 0, owner));
                logic.Add(new SpawnEnemy(31, new Vector2(pos.X - 6, pos.Y), 10000000, 0, owner));
                logic.Add(new SpawnEnemy(31, new Vector2(pos.X, pos.Y + 6), 10000000, 0, owner));
                logic.Add(new SpawnEnemy(31, new Vector2(pos.X, pos.Y - 6), 10000000, 0, owner));
            }
        }

        public class LowHealth : EnemyGoal
        {
            public LowHealth(Enemy newOwner) : base(newOwner)
            {
                // LowHealth is a plain EnemyGoal with no threshold or index. It reuses
                // HalfHealth's spiral but wanders instead of following.
                logic.Add(new ShootAtPlayer(1, 5, 36f, 400, 0, Vector2.Zero, owner));
                logic.Add(new ShootSpiral(5, 5, 1, 200, owner));
                logic.Add(new Wander(2, 0.125f, owner));
                // As in HalfHealth, the position is read at construction time, not when this stage
                // starts.
                Vector2 pos = owner.Position;
                // Same plus-shaped layout 6 units out, but enemy 34 fills the two horizontal
                // points and enemy 22 the two vertical ones.
                logic.Add(new SpawnEnemy(34, new Vector2(pos.X + 6, pos.Y), 10000000, 0, owner));
                logic.Add(new SpawnEnemy(34, new Vector2(pos.X - 6, pos.Y), 10000000, 0, owner));
                logic.Add(new SpawnEnemy(22, new Vector2(pos.X, pos.Y + 6), 10000000, 0, owner));
                logic.Add(new SpawnEnemy(22, new Vector2(pos.X, pos.Y - 6), 10000000, 0, owner));
            }
        }
    }
}
