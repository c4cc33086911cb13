/*
 * Builds a behavior with four timed goals: the Enemy-taking constructor adds fourteen ItemLoot
 * entries, then Stinger, Melee, Explosion and Swarm in that order, and calls SetGoal(0), which
 * points at Stinger. The parameterless constructor registers a factory under key 17 in
 * GetBehavior. Each nested goal hands two numbers to TimedGoal and fills its logic list for the
 * owner it receives.
 */
using Humper.Base;
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class EmperorOfTheDunesBehavior : EnemyBehavior
    {
        public EmperorOfTheDunesBehavior(Enemy newEnemy) : base(newEnemy)
        {
            loot.Add(new ItemLoot(3, 0.03f));
            loot.Add(new ItemLoot(8, 0.03f));
            loot.Add(new ItemLoot(13, 0.03f));
            loot.Add(new ItemLoot(18, 0.03f));
            loot.Add(new ItemLoot(23, 0.03f));
            loot.Add(new ItemLoot(28, 0.03f));
            loot.Add(new ItemLoot(33, 0.03f));
            loot.Add(new ItemLoot(39, 0.03f));
            loot.Add(new ItemLoot(45, 0.03f));
            loot.Add(new ItemLoot(52, 0.03f));
            loot.Add(new ItemLoot(59, 0.03f));
            loot.Add(new ItemLoot(66, 0.03f));
            loot.Add(new ItemLoot(70, 0.02f));
            loot.Add(new ItemLoot(74, 0.04f));
            // The order of these adds fixes each goal's position: Stinger 0, Melee 1, Explosion 2,
            // Swarm 3. The second TimedGoal argument of each goal (1, 2, 3, 0) equals the position
            // of the goal added after it, wrapping back to Stinger. Reordering these lines breaks
            // that match.
            goals.Add(new Stinger(newEnemy));
            goals.Add(new Melee(newEnemy));
            goals.Add(new Explosion(newEnemy));
            goals.Add(new Swarm(newEnemy));
            SetGoal(0);
        }

        public EmperorOfTheDunesBehavior()
        {
            GetBehavior.Add(17, owner => new EmperorOfTheDunesBehavior(owner));
        }
        
        public class Stinger : TimedGoal
        {
            public Stinger(Enemy newOwner) : base(200, 1, newOwner)
            {
                logic.Add(new ShootAtPlayer(0, 1, 0, 800, 0, Vector2.Zero, owner));
                logic.Add(new Wander(2, 0.18f, owner));
            }
         
        }

        public class Melee : TimedGoal
        {
            public Melee(Enemy newOwner) : base(200, 2, newOwner)
            {
                logic.Add(new ShootAtPlayer(2,1, 0, 1200, 1000, Vector2.Zero, owner));
                // Melee is the only goal here with a PlayAnimation step; it sits between its
                // ShootAtPlayer and FollowPlayer entries.
                logic.Add(new PlayAnimation("attack", 1200, 400, owner));
                logic.Add(new FollowPlayer(0.31f, 1, owner));
            }
        }

        public class Explosion : TimedGoal
        {
            public Explosion(Enemy newOwner) : base(50, 3, newOwner)
            {
                // Explosion is the only goal of the four with a single logic entry and no movement
                // step.
                logic.Add(new Shoot(1, 0, 8, 45, 400, 0, Vector2.Zero, owner));
            }
        }

        public class Swarm : TimedGoal
        {
            public Swarm(Enemy newOwner) : base(20, 0, newOwner)
            {
                // The position is read once, while the behavior constructor runs. The four spawn
                // points below are therefore fixed one-unit offsets from where the owner stood at
                // construction, not from where it stands when Swarm is selected.
                Vector2 position = owner.Position;
                // The two X-axis spawns pass 12 and the two Y-axis spawns pass 13.
                logic.Add(new SpawnEnemy(12, new Vector2(position.X + 1, position.Y), 1000000, 0, owner));
                logic.Add(new SpawnEnemy(12, new Vector2(position.X - 1, position.Y), 1000000, 0, owner));
                logic.Add(new SpawnEnemy(13, new Vector2(position.X, position.Y + 1), 1000000, 0, owner));
                logic.Add(new SpawnEnemy(13, new Vector2(position.X, position.Y - 1), 1000000, 0, owner));
                logic.Add(new ShootAtPlayer(0, 1, 0, 800, 0, Vector2.Zero, owner));
                logic.Add(new Wander(2, 0.17f, owner));
            }

        }
        
    }
}
