/*
 * Moves the owner by the movement input, scaled by its Movement stat and shortened on diagonals. A
 * MovePacket is queued only to the owner, and only when the step is non-zero. Reset sets endTime
 * from the owner's last client time plus the ability's configured cooldown.
 */
using Resources.Models;
using Humper.Base;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class Move : Ability
    {
        public static int ID = 0;
        private long lastMoveAt;

        public Move(Character owner) : base(owner, Move.ID)
        {
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            lastMoveAt = ConnectionManager.Instance.room.clock.Time;
            int speed = owner.stats[(int) ModifierTypes.Movement].Value;
            // Example: Movement 70 gives a factor of 70/350 + 0.2 = 0.4. Movement 0 still moves at
            // 0.2.
            Vector2 moveVector = moveInput * ((speed / 350f) + 0.2f);

            if (moveInput.X != 0 && moveInput.Y != 0)
            {
                // 1.414 is about √2, so a diagonal step with unit components ends up about as long
                // as a straight one.
                moveVector = new Vector2(moveVector.X / 1.414f, moveVector.Y / 1.414f);
            }

            // Zero input skips both the move and the packet.
            if (moveVector != Vector2.Zero)
            {
                owner.SetPosition(owner.Position + moveVector, clientTime, Humper.Responses.CollisionResponses.Slide);
                owner.personalPacketsToSend.Add(new MovePacket(owner.entityId, owner.Position, clientTime));
            }
        }

        public override void Reset()
        {
            endTime = owner.lastClientTime + abilityData.cooldown;
        }

        public override void LoadAugment(int id, int rank)
        {
        }

        public override void Dispose()
        {
        }
    }
}
