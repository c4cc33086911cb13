/*
 * Gives an enemy one loot entry and neither adds nor selects a goal. On death it places a new
 * enemy where the old one stood. The parameterless constructor registers the same factory under
 * keys 1, 45, 46 and 47.
 */
using Humper.Base;
using Worker.Rooms.Entities.Enemies.Behaviors;
using Worker.Rooms.Entities.Enemies.Behaviors.Goals;
using Worker.Rooms.Entities.Enemies.Behaviors.Logic;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Realm
{
    public class XPDummyBehavior : EnemyBehavior
    {
        public XPDummyBehavior(Enemy newEnemy) : base(newEnemy)
        {
            loot.Add(new ItemLoot(1, 1));
        }

        public XPDummyBehavior()
        {
            GetBehavior.Add(1, owner => new XPDummyBehavior(owner));
            GetBehavior.Add(45, owner => new XPDummyBehavior(owner));
            GetBehavior.Add(46, owner => new XPDummyBehavior(owner));
            GetBehavior.Add(47, owner => new XPDummyBehavior(owner));
        }

        /// <summary>
        /// Replaces the base death handling without calling base.OnDeath. It passes 1, the same
        /// number as the first key registered above, and the dying enemy's position to the shared
        /// room's AddEnemy.
        /// </summary>
        public override void OnDeath()
        {
            ConnectionManager.Instance.room.AddEnemy(1, enemy.Position);
        }
    }
}
