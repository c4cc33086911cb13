/*
 * Base for a single enemy action that runs against a target each time its goal ticks.
 */
using Worker.Rooms.Entities.Characters;

namespace Worker.Rooms.Entities.Enemies.Behaviors {
    public abstract class EnemyLogic {
        protected Enemy owner;

        public abstract void Behave(Character target);

        public EnemyLogic(Enemy newOwner) {
            owner = newOwner;
        }
    }
}
