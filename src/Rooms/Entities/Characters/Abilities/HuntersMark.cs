/*
 * Marks every enemy within 5 units of the cursor for 5000 with a -0.06 DmgTaken multiplier. The
 * status is added to each enemy on the server, and a matching StatusEffectPacket is queued for
 * nearby clients. Augment 0 also gives the owner a flat Movement bonus for 3000, sized by the rank
 * passed to LoadAugment. MarkedShot only targets enemies that carry the Marked status applied
 * here.
 */
using System;
using Humper;
using Humper.Base;
using Resources.Models;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Enemies;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class HuntersMark : Ability
    {
        public static int ID = 10;
        private int bonusSpeed;

        public HuntersMark(Character newOwner) : base(newOwner, HuntersMark.ID)
        {
        }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            // The world query is a 10x10 box centered on the cursor. The distance test below trims
            // its corners to a circle of radius 5.
            IBox[] targets =
                ConnectionManager.Instance.room.world.Find(mouseInput.X - 5, mouseInput.Y - 5, 10, 10,
                    CollisionTag.Enemy);

            for (int i = 0; i < targets.Length; i++)
            {
                // The cast assumes every box tagged Enemy holds an Enemy in Data.
                Enemy enemy = (Enemy) targets[i].Data;

                if (Vector2.Distance(enemy.Position, mouseInput) < 5)
                {
                    StatModifierData dmgTakenModifierData =
                        new StatModifierData((int) ModifierTypes.DmgTaken, -0.06f, StatModifierType.Multi);
                    enemy.AddStatusEffect(StatusEffectType.Marked, "Marked", new[]{dmgTakenModifierData} , false, clientTime + 5000);
                    // The packet carries the same modifier and end time as the server-side effect,
                    // so clients show the same mark.
                    StatusEffectPacket effectPacket = new StatusEffectPacket(enemy.entityId, StatusEffectType.Marked, "Marked",
                        new[] {dmgTakenModifierData}, false, clientTime + 5000);
                    ConnectionManager.Instance.room.AddPacketNearby(effectPacket, enemy.Position);
                }
            }

            if (augments.Contains(0))
            {
                StatModifierData speedData =
                    new StatModifierData((int) ModifierTypes.Movement, bonusSpeed, StatModifierType.Flat);
                owner.AddStatusEffect(StatusEffectType.Speedy, "Speedy", new[] {speedData}, false,
                    clientTime + 3000);
            }
        }

        public override void LoadAugment(int id, int rank)
        {
            switch (id)
            {
                case 0:
                    // rank must be 0 to 4 to index the table, giving a speed bonus of 2 to 10.
                    bonusSpeed = new[] {2, 4, 6, 8, 10}[rank];
                    break;
            }

            augments.Add(id);
        }

        public override void Dispose()
        {
        }
    }
}
