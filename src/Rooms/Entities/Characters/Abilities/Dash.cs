/*
 * Implements the Archer's innate dash. Use moves the owner a fixed three units toward the movement
 * input with sliding collision, then may add a timed status effect. LoadAugment is fed augment ids
 * 0 and 1 by Archer leaves 15 and 18; it records the id and picks the bonus that Use applies, and
 * augment 0 takes priority over augment 1.
 */
using System;
using System.Linq;

using Humper.Base;
using Humper.Responses;

using Worker.Rooms.Entities.Characters.Stats;

using Resources.Models;
using Resources;
using Worker.Rooms.Entities.Characters;
using Worker.Packets.Client;

namespace Worker.Rooms.Entities.Characters.Abilities {
    public class Dash : Ability {
        public static int ID = 2;

        private float bonus;

        private readonly float distance = 3f;

        private readonly int rollTicks = 5;

        public Dash(Character newOwner) : base(newOwner, ID) {
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime) {

            // Only the direction of moveInput matters, not its length; a zero input gives
            // Atan2(0,0) = 0, so the dash goes along +X.
            float angle = (float)Math.Atan2(moveInput.Y, moveInput.X);

            Vector2 velocity = new Vector2((float)Math.Cos(angle) * distance, (float)Math.Sin(angle) * distance);

            owner.SetPosition(owner.Position + velocity, clientTime, CollisionResponses.Slide);
            owner.lastPosition = owner.Position;

            // With both augments loaded only the Speedy branch runs; the effect ends 3 * 1000
            // after clientTime.
            if(augments.Contains(0)) {
                StatModifierData statModifierData = new StatModifierData(4, bonus, StatModifierType.PercentAdditive);
                owner.AddStatusEffect(StatusEffectType.Speedy,
                    "Speedy",
                    new StatModifierData[] { statModifierData },
                    false, clientTime + (3 * 1000));
            } else if(augments.Contains(1)) {
                StatModifierData statModifierData = new StatModifierData(13, bonus, StatModifierType.Percent);
                owner.AddStatusEffect(StatusEffectType.Evasive,
                    "Evasive",
                    new StatModifierData[] { statModifierData },
                    false, clientTime + (3 * 1000));
            }
        }

        public override void LoadAugment(int id, int rank) {
            if(id == 0) {
                float[] speedValues = new float[] { 0.05f, 0.1f, 0.15f, 0.2f, 0.25f };
                // rank indexes a five-entry table, so it must be 0 to 4; rank 2 gives a bonus of
                // 0.15.
                bonus = speedValues[rank];
            } else if(!augments.Contains(0)) {
                float[] evasionValues = new float[] { 0.07f, 0.14f, 0.21f, 0.28f, 0.35f };
                bonus = evasionValues[rank];
            }
            augments.Add(id);
        }
        public override void Dispose() {
        }
    }
}
