/*
 * Sets up the enemy behavior registered under key 32, which switches between two goals depending
 * on whether a parent enemy still exists. At construction it looks up the nearest enemy under key
 * 31 and stores that id in HasParent, which follows that enemy while shooting. Once the id is gone
 * from the current room's enemies, HasParent's Condition returns 1, the index of NoParent.
 * NoParent then chases the player instead. The parameterless constructor only registers the
 * factory.
 */
using Worker.Rooms.Entities.Loots;
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class FlameDrakeFledglingBehavior : EnemyBehavior
    {
        public FlameDrakeFledglingBehavior(Enemy newEnemy) : base(newEnemy)
        {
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
            // FindNearestEnemy runs once, here. The parent id is fixed for this enemy's lifetime
            // and is never searched for again.
            goals.Add(new HasParent(newEnemy, FindNearestEnemy(31, 20)));
            // NoParent must stay at index 1, because HasParent.Condition returns 1 to point at it.
            goals.Add(new NoParent(newEnemy));
            SetGoal(0);
        }

        public class HasParent : EnemyGoal
        {
            /// <summary>
            /// Id of the enemy this fledgling follows; used both by FollowEnemy and by the presence
            /// check in Condition.
            /// </summary>
            private int parentId;
            public HasParent(Enemy newOwner, int newParentId) : base(newOwner)
            {
                parentId = newParentId;
                logic.Add(new ShootAtPlayer(0, 3, 14f, 550, 0, Humper.Base.Vector2.Zero, owner));
                logic.Add(new FollowEnemy(0.14f, 2f, parentId, owner));
            }

            /// <summary>
            /// Reads the room through ConnectionManager.Instance, so the answer depends on
            /// whichever room that singleton holds when this is called.
            /// </summary>
            public override int Condition()
            {
                // A parent still present in the dictionary gives −1. A parent that is no longer a
                // key, for example after removal, gives 1, which matches NoParent's position in
                // the goal list.
                if (!ConnectionManager.Instance.room.enemies.ContainsKey(parentId))
                {
                    return 1;
                }
                return -1;
            }
        }

        public class NoParent : EnemyGoal
        {
            public NoParent(Enemy newOwner) : base(newOwner)
            {
                // Without a parent, the shooter's second and third arguments go up (4 and 20f
                // versus 3 and 14f), and so does its fourth (750 versus 550).
                logic.Add(new ShootAtPlayer(0, 4, 20f, 750, 0, Humper.Base.Vector2.Zero, owner));
                logic.Add(new FollowPlayer(0.2f, 2f, owner));
            }
        }

        /// <summary>
        /// Registers key 32; this is not the same key as the one 31 the constructor searches for.
        /// </summary>
        public FlameDrakeFledglingBehavior() : base()
        {
            GetBehavior.Add(32, (Enemy owner) => new FlameDrakeFledglingBehavior(owner));
        }
    }
}
