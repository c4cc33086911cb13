/*
 * Dazes every enemy within 5 units of the caster, halving their Damage and applying OnHoldPosition
 * for 4000 units, and broadcasts a packet for each one. With augment 0, the caster also gains a
 * Strength buff whose size LoadAugment picks by rank. The buff is applied even if no enemy is in
 * range.
 */
using Humper.Base;
using Resources.Models;
using System;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters.Stats;
using Worker.Rooms.Entities.Enemies;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class IntimidatingRoar : Ability
    {
        public static int ID = 19;

        private int bonusStrength;

        public IntimidatingRoar(Character newOwner) : base(newOwner, ID) { }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            // The 10 by 10 query box around the caster is trimmed to a circle by the distance
            // check below, using enemy.Position.
            foreach (var box in ConnectionManager.Instance.room.world.Find(owner.Position.X - 5f, owner.Position.Y - 5f, 10f, 10f, CollisionTag.Enemy))
            {
                var enemy = (Enemy)box.Data;
                var distance = Vector2.Distance(enemy.Position, owner.Position);

                if (distance < 5f)
                {
                    StatModifierData dazed = new StatModifierData((int)StatId.Damage, -0.5f, StatModifierType.Multiplicative);

                    enemy.AddStatusEffect(StatusEffectType.OnHoldPosition, "Dazed", new StatModifierData[] { dazed }, false, clientTime + 4000L);

                    StatusEffectPacket dazedPacket = new StatusEffectPacket(enemy.entityId, StatusEffectType.OnHoldPosition, "Dazed", new StatModifierData[] { dazed }, false, clientTime + 4000L);

                    // The packet goes to players near the caster, not near each enemy.
                    ConnectionManager.Instance.room.AddPacketNearby(dazedPacket, owner.Position);
                }
            }

            if (augments.Contains(0))
            {
                // The int bonusStrength becomes an additive Strength modifier that lasts 3000
                // units.
                StatModifierData enraged = new StatModifierData((int)StatId.Strength, bonusStrength, StatModifierType.Additive);

                owner.AddStatusEffect(StatusEffectType.Enraged, "Enraged", new StatModifierData[] { enraged }, false, clientTime + 3000L);
            }
        }

        public override void LoadAugment(int id, int rank)
        {
            switch (id)
            {
                case 0:
                    // For example, rank 3 gives +12 Strength; any rank outside 0 to 4 throws
                    // IndexOutOfRangeException.
                    int[] values = { 3, 6, 9, 12, 15 };
                    bonusStrength = values[rank];
                    break;
            }

            augments.Add(id);
        }

        public override void Dispose() { }
    }
}
