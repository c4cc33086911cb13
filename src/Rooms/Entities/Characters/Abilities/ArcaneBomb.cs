/*
 * Casts a delayed blast at a marked point in two calls to Use. The first call stores the mouse
 * position and queues a PendingAbility for waitTime later. The next call damages every enemy near
 * the stored point and clears pending so the cycle can start again. LoadAugment sets the delay and
 * the augment set, and GetCooldown picks how cooldown reduction is applied for each augment.
 */
using Humper.Base;
using Resources.Models;
using Worker.Rooms.Entities.Characters.Stats;
using Worker.Rooms.Entities.Enemies;
using Worker.Packets.Server;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class ArcaneBomb : Ability
    {
        public const int DISINTEGRATION = 0;
        public const int EMPOWERED_ARCANE_BOMB = 1;

        public static int ID = 33;

        private PendingAbility pending;
        private Vector2 mousePos;
        /// <summary>
        /// The delay between marking and detonation; LoadAugment changes it to 1500 or 500.
        /// </summary>
        private long waitTime = 1000L;

        public ArcaneBomb(Character newOwner) : base(newOwner, ID) { }

        public override void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime)
        {
            // A null pending marks the first phase; it is set back to null after the blast.
            if (pending == null)
            {
                pending = new PendingAbility(this, clientTime + waitTime);

                owner.abilitiesToProcess.Add(pending);
                mousePos = mouseInput;
            }
            else
            {
                // The 8 by 8 query box is centred on the stored mousePos, not the current mouse
                // input. The distance check below narrows it to a circle of radius 3.
                foreach (var box in ConnectionManager.Instance.room.world.Find(mousePos.X - 4f, mousePos.Y - 4f, 8f, 8f, CollisionTag.Enemy))
                {
                    Enemy enemy = (Enemy)box.Data;
                    // Distance is measured from the enemy position FindNearestPosition gives for
                    // clientTime, not from enemy.Position.
                    Vector2 nearestPosition = enemy.FindNearestPosition(clientTime);
                    float distance = Vector2.Distance(nearestPosition, mousePos);

                    if (distance < 3f)
                    {
                        if (augments.Contains(EMPOWERED_ARCANE_BOMB) && owner.HasStatusEffect(StatusEffectType.Empowered))
                        {
                            // At Intelligence 100 the hit deals 210 when empowered with the
                            // augment, and 200 otherwise.
                            enemy.Hit((int)(owner.stats[(int)StatId.Intelligence].Value * 1.5f + 60), owner, clientTime);
                        }
                        else
                        {
                            enemy.Hit((int)(owner.stats[(int)StatId.Intelligence].Value * 1.4f + 60), owner, clientTime);
                        }

                        if (augments.Contains(DISINTEGRATION))
                        {
                            StatModifierData disintegration = new StatModifierData((int)StatId.Defense, -30f, StatModifierType.Additive);

                            // The same Armor Broken data, Defense -30 for 1500 units, is applied
                            // on the server and sent in a packet to players near the enemy.
                            enemy.AddStatusEffect(StatusEffectType.Debuff, "Armor Broken", new StatModifierData[] { disintegration }, false, clientTime + 1500L);

                            StatusEffectPacket disintegrationPacket = new StatusEffectPacket(enemy.entityId, StatusEffectType.Debuff, "Armor Broken", new StatModifierData[] { disintegration }, false, clientTime + 1500L);

                            ConnectionManager.Instance.room.AddPacketNearby(disintegrationPacket, enemy.Position);
                        }
                    }
                }
                
                pending = null;
            }
        }

        public override void LoadAugment(int id, int rank)
        {
            switch (id)
            {
                case DISINTEGRATION:
                    // If both augments are loaded, whichever is loaded last decides waitTime.
                    waitTime = 1500L;
                    break;
                case EMPOWERED_ARCANE_BOMB:
                    waitTime = 500L;
                    break;
            }

            augments.Add(id);
        }

        public override int GetCooldown()
        {
            if (augments.Contains(DISINTEGRATION))
            {
                // With an augment, the reduction scales a fixed amount instead of the cooldown.
                // For example, cooldown 20000 with reduction 10 gives 20000 - 800 = 19200 with
                // DISINTEGRATION, and 18000 without any augment. DISINTEGRATION is checked first.
                return (int)(abilityData.cooldown - (8000f * (owner.stats[(int)StatId.CooldownReduction].Value / 100f)));
            }
            else if (augments.Contains(EMPOWERED_ARCANE_BOMB))
            {
                return (int)(abilityData.cooldown - (7000f * (owner.stats[(int)StatId.CooldownReduction].Value / 100f)));
            }

            return (int)(abilityData.cooldown - (abilityData.cooldown * (owner.stats[(int)StatId.CooldownReduction].Value / 100f)));
        }

        public override void Dispose() { }
    }
}
