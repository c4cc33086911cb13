/*
 * Groups the logic steps an enemy runs while pursuing one goal, and through Condition names the
 * goal to move to next.
 */
using System.Collections.Generic;
using Worker.Rooms.Entities.Characters;

namespace Worker.Rooms.Entities.Enemies.Behaviors {
    public abstract class EnemyGoal {
        protected readonly Enemy owner;
        public List<EnemyLogic> logic { get; private set; }

        public EnemyGoal(Enemy newOwner) {
            this.logic = new List<EnemyLogic>();
            this.owner = newOwner;

            // Init is virtual and called from this base constructor, so an override runs before
            // the derived constructor's body has set its own fields.
            this.Init();
        }

        public void Tick(Character target) {
            // With no target, none of the logic runs.
            if (target != null) {
                for (int i = 0; i < logic.Count; i++) {
                    logic[i].Behave(target);
                }
            }
        }

        public virtual void Init() { }

        public virtual int Condition() {
            return -1;
        }
    }
}
