/*
 * Adds timed status effects and history lookup to a stats entity. Each effect is registered as the
 * source of its stat modifiers, so removing the effect strips exactly those modifiers.
 * TickStatusEffects reapplies continuous effects about once per 1000 clock units and removes
 * expired ones. A character's expiry is judged by its last client time, and other entities use the
 * room clock.
 */
using System.Collections.Generic;
using Humper.Base;
using Resources.Models;
using Worker.Rooms.Entities.Characters;
using Worker.Rooms.Entities.Characters.Stats;
using Worker.Rooms.Entities.Effects;

namespace Worker.Rooms.Entities {
    public class LivingEntity : StatsEntity {
        public List<StatusEffect> statusEffects { get; private set; }

        /// <summary>
        /// One timestamp is shared by all effects: in a pass, only the first continuous effect that
        /// finds more than 1000 units elapsed reapplies its modifiers, because it resets the
        /// timestamp for the rest.
        /// </summary>
        private long lastPopTime;
        
        public LivingEntity(int[] newStats, Vector2 startPos, float size, CollisionTag tag) : base(newStats, startPos, size, tag) {
            statusEffects = new List<StatusEffect>();
        }

        public void AddStatusEffect(StatusEffectType id, string name, StatModifierData[] modifiers, bool isContinuous,  long endTime) {
            StatusEffectData statusEffectData = new StatusEffectData(id, name, modifiers, endTime, isContinuous);
            
            var statusEffect = new StatusEffect(modifiers, statusEffectData, isContinuous,  endTime);
            
            // The effect object is the modifier source, which RemoveSource later matches.
            AddSource(statusEffect.statModifiers, statusEffect);
            statusEffects.Add(statusEffect);
        }

        public void TickStatusEffects() {
            for (int x = 0; x < statusEffects.Count; x++) {
                var statusEffect = statusEffects[x];

                if (statusEffect.isContinuous && ConnectionManager.Instance.room.clock.Time - lastPopTime > 1000) {
                    AddSource(statusEffect.statModifiers, statusEffect);
                    lastPopTime = ConnectionManager.Instance.room.clock.Time;
                }
                
                // Characters compare against their last client time, and other entities against
                // the room clock.
                if(this is Character && ((Character)this).lastClientTime > statusEffect.endTime ||
                   !(this is Character) && ConnectionManager.Instance.room.clock.Time > statusEffect.endTime) {
                    RemoveSource(statusEffect);
                    statusEffects.RemoveAt(x);
                    // Steps back so the element shifted into this slot is not skipped.
                    x--;
                }
            }
        }

        public bool HasStatusEffect(StatusEffectType id) {
            for (int x = 0; x < statusEffects.Count; x++) {
                if (statusEffects[x].data.id == id) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Example: with entries at times 100, 200 and 300, time 250 returns the position at 200,
        /// time 200 returns that exact entry, and time 50 or 400 returns the position at 300; with
        /// no history it returns Vector2.Zero.
        /// </summary>
        public Vector2 FindNearestPosition(long time) {
            if (movementHistory.Count > 0) {
                for (var x = 0; x < movementHistory.Count; x++) {
                    var movement = movementHistory[x];
                    //if the time is specifically that time
                    if (movement.time == time) {
                        return movement.position;
                    }
                    if (x != 0 && movement.time > time && movementHistory[x - 1].time < time) {
                        return movementHistory[x - 1].position;
                    }
                }
                //if we cant even find a single one that is older than the time, we should be at the latest position
                return movementHistory[movementHistory.Count - 1].position;
            } else {
                return Vector2.Zero;
            }
        }
    }
}
