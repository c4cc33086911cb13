/*
 * Models an enemy from its data table, with stats, an AI behavior chosen by enemy id, status
 * effects and per-character damage tracking. Damage arrives through the two Hit overloads, which
 * lower the current-health stat, send a hit packet and add the damage to soulbound under the
 * attacker's connection id. Death is checked in both Hit and Tick. Dispose then tells clients,
 * lets the behavior hand out loot and xp from soulbound, and removes the enemy from the room and
 * the collision world.
 */
using System;
using System.Collections.Generic;
using Resources;
using Resources.Models;
using Humper.Base;
using Humper.Responses;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;
using Worker.Rooms.Entities.Characters.Stats;
using Worker.Rooms.Entities.Enemies.Behaviors;
using Worker.Rooms.Entities.Effects;
using Worker.Rooms.Entities.Loots;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Enemies {
    public class Enemy : LivingEntity {
        public EnemyData enemyData { get; private set; }

        /// <summary>
        /// Damage dealt by each character, keyed by connection id and read by EnemyBehavior when
        /// the enemy dies.
        /// </summary>
        public Dictionary<int, int> soulbound { get; private set; }

        public readonly ushort enemyId;

        public event EventHandler<OnProjectileDestroyedEventArgs> OnHit;

        private EnemyBehavior behaviorSystem;

        /// <summary>
        /// stats[17] serves as current health, so the enemy is dead once it falls below 1.
        /// </summary>
        private bool dead => stats[17].Value < 1;

        public Enemy(ushort newEnemyId, int[] newStats, Vector2 newPosition) : base(newStats, newPosition, 1f,
            CollisionTag.ENEMY) {
            enemyId = newEnemyId;

            enemyData = ResourceContainer.Instance.enemies[enemyId];

            // Bosses scale with room population: each character present adds 0.07 to a percentage
            // modifier on stats[0], so 3 characters give 0.21.
            if (enemyData.boss) {
                stats[0].AddModifier(new StatModifier(0.07f * ConnectionManager.Instance.room.characters.Count,
                    StatModifierType.PERCENTAGE));
            }

            // The data table's defense becomes a flat armor bonus, which Hit subtracts from
            // non-piercing damage.
            stats[10].AddModifier(new StatModifier(enemyData.defense, StatModifierType.FLAT));

            soulbound = new Dictionary<int, int>();

            // The dictionary indexer throws if no behavior factory is registered for this enemy
            // id.
            behaviorSystem = EnemyBehavior.GetBehavior[enemyId](this);
        }

        public override void Tick() {
            behaviorSystem.Tick();

            TickStatusEffects();

            if (dead) {
                Dispose();
            }
        }

        public override void Dispose() {
            // OnDeath runs first, while the enemy is still in the room.
            behaviorSystem.OnDeath();

            // A boss death is sent to the whole room; other enemies notify only clients near their
            // hitbox.
            if (enemyData.boss) {
                ConnectionManager.Instance.room.AddPacket(new DestroyPacket(entityId));
            }
            else {
                ConnectionManager.Instance.room.AddPacketNearby(new DestroyPacket(entityId), hitbox.GetPosition());
            }

            // Loot and xp are settled before the enemy leaves the enemies dictionary and its
            // hitbox is removed.
            behaviorSystem.Dispose();

            ConnectionManager.Instance.room.RemoveEnemy(entityId);
            ConnectionManager.Instance.room.enemies.Remove(entityId);
            hitbox.Dispose();
        }

        public void Hit(CharacterProjectile projectile, long clientTime) {
            if (!HasStatusEffect(StatusEffectType.INVINCIBLE)) {
                // Seeded with the projectile id, so the crit roll for a given projectile id always
                // comes out the same.
                Random randomCrit = new Random(projectile.projectileId);
                int damage = projectile.damage;

                // Raised with the projectile as sender, before damage is computed.
                this.OnHit?.Invoke(projectile, new OnProjectileDestroyedEventArgs(projectile.owner, this, clientTime));

                // stats[14] and stats[15] are percentages: with crit chance 25 and crit damage
                // 150, about a quarter of hits turn 100 damage into 150.
                if (randomCrit.NextDouble() < projectile.owner.stats[14].Value / 100f) {
                    damage = (int) (damage * projectile.owner.stats[15].Value / 100f);
                }

                if (!projectile.projectileData.armorPiercing) {
                    // Armor is subtracted after the crit multiplier, so 150 against armor 20
                    // leaves 130; the result is then clamped at zero.
                    damage -= stats[10].Value;
                }

                if (damage < 0) {
                    damage = 0;
                }

                if (projectile.projectileData.statusEffects != null) {
                    foreach (var statusEffectData in projectile.projectileData.statusEffects) {
                        // Each effect ends at the room clock plus its duration.
                        AddStatusEffect(statusEffectData.id, statusEffectData.name, statusEffectData.statModifiers,
                            statusEffectData.isContinuous,
                            ConnectionManager.Instance.room.clock.Time + statusEffectData.duration);
                    }
                }

                // Damage is applied as a negative flat modifier on current health.
                stats[17].AddModifier(new StatModifier(-damage, StatModifierType.FLAT));

                ConnectionManager.Instance.room.AddPacketNearby(new HitPacket(entityId, projectile.projectileId, projectile.owner.entityId), hitbox.GetPosition());

                // The projectile owner must be a Character, or this cast throws.
                Character characterOwner = (Character)projectile.owner;
                // Damage from characters no longer in the room is not recorded.
                if (ConnectionManager.Instance.room.characters.ContainsKey(characterOwner.connection.connectionId)) {
                    if (!soulbound.ContainsKey(characterOwner.connection.connectionId)) {
                        // The first hit creates the entry, and later hits add to it.
                        soulbound.Add(characterOwner.connection.connectionId, damage);
                    }
                    else {
                        soulbound[characterOwner.connection.connectionId] += damage;
                    }
                }

                if (dead) {
                    Dispose();
                }
            }
        }

        /// <summary>
        /// Direct damage that skips crit, armor and status effects; negative amounts are clamped to
        /// zero.
        /// </summary>
        public void Hit(int damage, Character hitter, long clientTime) {
            if (!HasStatusEffect(StatusEffectType.INVINCIBLE)) {
                if (damage < 0) {
                    damage = 0;
                }

                stats[17].AddModifier(new StatModifier(-damage, StatModifierType.FLAT));

                ConnectionManager.Instance.room.AddPacketNearby(new HitPacket(entityId, -1, damage), hitbox.GetPosition());

                if (ConnectionManager.Instance.room.characters.ContainsKey(hitter.connection.connectionId)) {
                    if (!soulbound.ContainsKey(hitter.connection.connectionId)) {
                        soulbound.Add(hitter.connection.connectionId, damage);
                    }
                    else {
                        soulbound[hitter.connection.connectionId] += damage;
                    }
                }

                if (dead) {
                    Dispose();
                }
            }
        }
    }
}
