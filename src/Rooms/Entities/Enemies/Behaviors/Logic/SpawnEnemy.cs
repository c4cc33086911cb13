/*
 * Behavior step that adds an enemy of type enemyId at a fixed room position, not one relative to
 * the owner. The first spawn comes cooldown plus offset after construction, and later ones every
 * cooldown.
 */
using Humper.Base;

using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Logic
{
    public class SpawnEnemy : EnemyLogic
    {
        private ushort enemyId;

        private long currentCooldown;
        private long cooldown;

        private Vector2 position;

        public SpawnEnemy(ushort newEnemyId, Vector2 newPosition, int newCooldown, int newCooldownOffset, Enemy newOwner) : base(newOwner)
        {
            enemyId = newEnemyId;
            cooldown = newCooldown;
            currentCooldown = ConnectionManager.Instance.room.clock.Time + cooldown + newCooldownOffset;

            position = newPosition;
        }

        public override void Behave(Character target)
        {
            // The negated less-than fires once the clock reaches currentCooldown, counting
            // equality.
            if (!(ConnectionManager.Instance.room.clock.Time < currentCooldown))
            {
                ConnectionManager.Instance.room.AddEnemy(enemyId, position);

                currentCooldown = ConnectionManager.Instance.room.clock.Time + cooldown;
            }
        }
    }
}
