/*
 * Casts an area effect on every enemy within 3.5 units of the caster, with one of three outcomes
 * picked by augment. Use queries the room's collision world for Enemy boxes in a 7-by-7 square
 * around the owner. It checks each enemy's nearest position at clientTime against the radius, then
 * freezes, damages or slows the enemy. Each status effect is applied to the enemy and also sent to
 * nearby clients as a StatusEffectPacket with the same arguments.
 */
using Humper.Base;
using Humper;
using Resources.Models;
using System;
using System.Linq;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Enemies;
using static Worker.Rooms.Entities.Characters.Stats.BaseStat;

using BaseStat = Resources.Models.StatId;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class FrostNova : Ability
    {
        public static int ID = 27;

        public const int FREEZE = 0;
        public const int ERUPTION_OF_ICE = 1;

        public FrostNova(Character newOwner) : base(newOwner, ID)
        {
        }

        public override void Use(Humper.Base.Vector2 moveInput, Humper.Base.Vector2 mouseInput, long clientTime)
        {
            foreach(IBox found in ConnectionManager.Instance.room.world.Find(owner.Position.X - 3.5f, owner.Position.Y - 3.5f, 7, 7, (CollisionTag)CollisionTags.Enemy))
            {
                Enemy enemy = (Enemy)found.Data;
                Humper.Base.Vector2 pos = enemy.FindNearestPosition(clientTime);

                // The square query only narrows the search; this distance test makes the area a
                // circle.
                if (Humper.Base.Vector2.Distance(pos, owner.Position) < 3.5f)
                {
                    // FREEZE is checked first, so it wins when both augments are loaded.
                    if (augments.Contains(FREEZE))
                    {
                        // Full freeze                       
                        StatModifierData modifier = new StatModifierData((int)BaseStat.MovementSpeed, -1, StatModifierType.Override);
                        // Applies a MovementSpeed override of -1 until 3000 past clientTime; the
                        // packet below repeats the same values for clients.
                        enemy.AddStatusEffect(StatusEffectType.FREEZE, "Frozen", new StatModifierData[] { modifier }, false , clientTime + 3000);

                        StatusEffectPacket statusPacket = new StatusEffectPacket(enemy.entityId, StatusEffectType.FREEZE, "Frozen", new StatModifierData[] { modifier }, false , clientTime + 3000);
                        ConnectionManager.Instance.room.AddPacketNearby(statusPacket, enemy.Position);
                    }
                    else if (augments.Contains(ERUPTION_OF_ICE))
                    {
                        // Deal more damage                        
                        if (((Stats.BaseStat)enemy.stats[(int)BaseStat.MovementSpeed]).BaseValue > enemy.stats[(int)BaseStat.MovementSpeed].Value)
                        {
                            enemy.Hit(150, owner, clientTime);
                        }
                        else
                        {
                            enemy.Hit(100, owner, clientTime);
                        }

                    }
                    else
                    {
                        // Mild Slow               
                        StatModifierData modifier = new StatModifierData((int)BaseStat.MovementSpeed, -.2f, StatModifierType.Multiply);
                        enemy.AddStatusEffect(StatusEffectType.SLOW, "Slowed", new StatModifierData[] { modifier }, false , clientTime + 3000);

                        StatusEffectPacket statusPacket = new StatusEffectPacket(enemy.entityId, StatusEffectType.SLOW, "Slowed", new StatModifierData[] { modifier }, false , clientTime + 3000);
                        ConnectionManager.Instance.room.AddPacketNearby(statusPacket, enemy.Position);
                    }

                }
            }
        }

        public override void LoadAugment(int id, int rank)
        {
            augments.Add(id);
        }

        public override void Dispose()
        {
        }

    }
}
