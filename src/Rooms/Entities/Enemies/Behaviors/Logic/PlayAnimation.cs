/*
 * Behavior step that periodically tells nearby clients to play an animation on the owner. The
 * first packet is sent cooldown plus cooldownOffset after construction, and later ones every
 * cooldown.
 */
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;

namespace Worker.Rooms.Entities.Enemies.Behaviors.Logic
{
    public class PlayAnimation : EnemyLogic
    {
        private string animationId;

        private long currentCooldown;

        private long cooldown;

        public PlayAnimation(string newAnimationId, int newCooldown, int cooldownOffset = 0, Enemy owner = null) : base(owner)
        {
            animationId = newAnimationId;
            cooldown = newCooldown;
            currentCooldown = ConnectionManager.Instance.room.clock.Time + cooldown + cooldownOffset;
        }

        public override void Behave(Character target)
        {
            // The comparison is strict: with cooldown 1000, offset 0 and construction at time 0,
            // the first packet goes out on the first call after time 1000.
            if (ConnectionManager.Instance.room.clock.Time > currentCooldown)
            {
                ConnectionManager.Instance.room.AddPacketNearby(new AnimationPacket(owner.entityId, animationId),
                    owner.Position);

                currentCooldown = ConnectionManager.Instance.room.clock.Time + cooldown;
            }
        }
    }
}
