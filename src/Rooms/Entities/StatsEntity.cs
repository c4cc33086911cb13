/*
 * Gives a collidable entity a fixed array of 19 stats and lets modifiers be attached and removed
 * by source. The first eight are base values from the caller, and the rest are derived stats built
 * over them. Entries 17 and 18 wrap the max health and max mana stats, and Enemy treats 17 as
 * current health. Status effects add modifiers through AddSource and withdraw them all at once
 * with RemoveSource, using the same source object.
 */
using System;
using System.Collections.Generic;
using Resources;
using Humper;
using Humper.Base;
using Humper.Responses;
using Resources.Models;
using Worker.Rooms.Entities.Characters.Stats;
using Worker.Rooms.Entities.Characters.Stats.InternalStats;

namespace Worker.Rooms.Entities {
    public class StatsEntity : CollidableEntity {
        public readonly Stat[] stats;

        public StatsEntity(int[] newStats, Vector2 startPos, float size, CollisionTag tag) : base(startPos, size, tag,
            CollisionResponses.Slide) {
            stats = new Stat[19];
            // newStats needs at least eight values, and any extra ones are ignored.
            for (int x = 0; x < 8; x++) {
                stats[x] = new BaseStat(newStats[x]);
            }

            stats[8] = new MaxHealth(stats[0]);
            stats[9] = new MaxMana(stats[1]);
            stats[10] = new Armor();
            stats[11] = new BlockChance();
            stats[12] = new BlockValue(stats[2]);
            stats[13] = new DodgeChance(stats[3]);
            stats[14] = new CritChance(stats[3]);
            stats[15] = new CritDamage();
            stats[16] = new CooldownReduction(stats[1]);
            stats[17] = new MaxStat(stats[8]);
            stats[18] = new MaxStat(stats[9]);
        }

        /// <summary>
        /// A null list is ignored, and entries whose index is past the end are logged and skipped
        /// rather than applied.
        /// </summary>
        public void AddSource(IList<StatModifierData> statModifiers, object source) {
            if (statModifiers != null) {
                for (int x = 0; x < statModifiers.Count; x++) {
                    StatModifierData statModifier = statModifiers[x];
                    if (statModifier.index < stats.Length) {
                        stats[statModifier.index].AddModifier(new StatModifier(statModifier.value, statModifier.type, source));
                    }
                    else {
                        Console.WriteLine("Trying to add stat out of bounds: " + statModifier.index);
                    }
                    
                }
            }
        }

        /// <summary>
        /// Unlike the list overload, this one does no bounds check, so an index of 19 or more
        /// throws.
        /// </summary>
        public void AddSource(StatModifierData statModifier, object source) {
            stats[statModifier.index].AddModifier(new StatModifier(statModifier.value, statModifier.type, source));
        }
        
        public void RemoveSource(object source) {
            for (int x = 0; x < stats.Length; x++) {
                // Only entries that are BaseStat instances are visited; a derived stat is reached
                // only if its type extends BaseStat.
                if (stats[x] is BaseStat) {
                    BaseStat stat = (BaseStat) stats[x];
                    stat.RemoveSource(source);
                }
            }
        }
    }
}
