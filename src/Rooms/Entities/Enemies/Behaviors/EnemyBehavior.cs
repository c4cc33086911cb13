/*
 * Drives an enemy's AI as a small state machine of goals and settles its rewards on death. Each
 * Tick runs the current goal against a nearby character and lets that goal pick the next one.
 * Enemy builds its behavior through the static GetBehavior registry, keyed by enemy id. On
 * disposal, the per-character damage totals the enemy collected in soulbound decide who gets xp
 * and who gets a loot roll. GetLoot turns the loot table into at most one eight-slot bag per
 * character, and target search uses the room's collision world.
 */
using System;
using System.Collections.Generic;
using Humper.Base;
using Resources.Models;
using Database.Models;
using Utility;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters;
using Worker.Rooms.Entities.Loots;

namespace Worker.Rooms.Entities.Enemies.Behaviors {
    public abstract class EnemyBehavior {
        /// <summary>
        /// Minimum share of the enemy's stats[0] that a character's damage must exceed before loot
        /// is rolled for them.
        /// </summary>
        protected const float SOULBOUND_THRESHOLD = 0.1f;
        protected List<ItemLoot> loot;
        protected List<EnemyGoal> goals;
        /// <summary>
        /// Index into goals; it starts at 0, so the first goal runs without going through SetGoal,
        /// and its Init comes from the EnemyGoal constructor.
        /// </summary>
        private int currentGoal;

        protected Enemy enemy;

        /// <summary>
        /// Connection id of the current target, matched against the keys of the room's characters
        /// dictionary.
        /// </summary>
        private int targetChar;

        /// <summary>
        /// Factories keyed by enemy id; Enemy's constructor looks its id up here, so every
        /// spawnable enemy id needs an entry.
        /// </summary>
        public static Dictionary<ushort, Func<Enemy, EnemyBehavior>> GetBehavior { get; private set; } = new Dictionary<ushort, Func<Enemy, EnemyBehavior>>();

        public EnemyBehavior(Enemy newEnemy) {
            this.loot = new List<ItemLoot>();
            this.goals = new List<EnemyGoal>();
            this.enemy = newEnemy;
        }

        public EnemyBehavior() { }

        public void Tick() {
            if (goals.Count > 0) {
                // The target may be null when nobody is in range, and EnemyGoal.Tick then does
                // nothing.
                goals[currentGoal].Tick(CharacterNearby());

                // Condition returns the index of the goal to switch to, or -1 to stay on the
                // current one.
                int nextGoal = goals[currentGoal].Condition();
                if (nextGoal != -1) {
                    SetGoal(nextGoal);
                }
            }
        }

        public void SetGoal(int nextGoal) {
            currentGoal = nextGoal;
            // The goal's Init runs on every switch, including a switch back to a goal used before.
            goals[currentGoal].Init();
        }

        public void Dispose() {
            // Only characters that dealt damage appear in soulbound, and only those still in the
            // room are rewarded.
            foreach (var kvp in enemy.soulbound) {
                if (ConnectionManager.Instance.room.characters.ContainsKey(kvp.Key)) {
                    var character = ConnectionManager.Instance.room.characters[kvp.Key];
                    // Example: with stats[0] at 1000, a character who dealt 150 has a share of
                    // 0.15, above the 0.1 threshold, and gets a loot roll; one who dealt 50 gets
                    // only xp.
                    if (kvp.Value / (float) enemy.stats[0].Value > SOULBOUND_THRESHOLD) {
                        if (loot.Count > 0) {
                            GetLoot(character);
                        }
                    }

                    // Xp goes to every damaging character still present, whether or not they
                    // passed the loot threshold.
                    character.AddXp(enemy.enemyData.xp);
                }
            }
        }

        public virtual void OnDeath() { }

        public void GetLoot(Character c) {
            bool hasLoot = false;
            // A fresh GUID hash seeds each call, giving each character's roll its own sequence.
            Random rand = new Random(Guid.NewGuid().GetHashCode());
            DbItem[] items = new DbItem[8];
            ItemTier tier = ItemTier.TIER_0;
            int j = 0;
            for (int i = 0; i < loot.Count; i++) {

                // A bag has eight slots, and loot entries after the eighth successful drop are
                // passed over.
                if (j < 8) {
                    // Guaranteed branch: the damage share, taken against enemyData.health rather
                    // than stats[0], must exceed the entry's threshold, and then one id is picked
                    // at random from itemIds. With the default threshold of 100, damage would have
                    // to exceed 100 times the health.
                    if (enemy.soulbound[c.connection.connectionId] / (float) enemy.enemyData.health >
                        loot[i].guaranteedThreshold) {
                        int index = 0;
                        if (loot[i].itemIds.Length > 1)
                            index = rand.Next(0, loot[i].itemIds.Length);

                        items[j] = DbItem.Create(loot[i].itemIds[index]);
                        ItemTier thisTier = items[j].tier;
                        // The bag's tier is the highest tier among the dropped items.
                        if (thisTier > tier) {
                            tier = thisTier;
                        }

                        j++;
                        hasLoot = true;
                    }
                    else if (rand.NextDouble() <= loot[i].dropChance) {
                        items[j] = DbItem.Create(loot[i].itemIds[0]);
                        ItemTier thisTier = items[j].tier;
                        if (thisTier > tier) {
                            tier = thisTier;
                        }

                        j++;
                        hasLoot = true;
                    }
                }
            }

            // Unused slots are filled with empty items, so the storage always gets eight entries.
            if (j < 8) {
                for (int i = j; i < 8; i++) {
                    items[i] = new DbItem();
                }
            }

            // No bag is created when nothing dropped.
            if (hasLoot) {
                ConnectionManager.Instance.room.AddLootBag(new LootBag(c, items, enemy.Position, tier));
            }
        }

        public Character CharacterNearby() {
            // The current target is kept while it is still in the room and closer than 5 units;
            // otherwise the nearest character within 25 units becomes the new target.
            if (ConnectionManager.Instance.room.characters.ContainsKey(targetChar) &&
                Vector2.Distance(enemy.Position, ConnectionManager.Instance.room.characters[targetChar].Position) <
                5) {
                return ConnectionManager.Instance.room.characters[targetChar];
            }
            else {
                float distance = 25;
                Character closestChar;
                if ((closestChar = FindNearestCharacter(distance)) != null) {
                    // Remembering the new target lets later ticks keep it through the first branch
                    // above.
                    targetChar = closestChar.connection.connectionId;
                    return closestChar;
                }
                else {
                    return null;
                }
            }
        }
        
        public Character FindNearestCharacter(float distance) {
            try {
                // The query area is a square of side distance centred on the enemy; boxes tagged
                // CHARACTER carry their character in Data, which the cast below relies on.
                var found = ConnectionManager.Instance.room.world.Find(enemy.Position.X - distance / 2,
                    enemy.Position.Y - distance / 2, distance, distance, CollisionTag.CHARACTER); //finds boxes within distance

                Character currentClosest = null;
                foreach (var box in found) {
                    if (Vector2.Distance(enemy.Position, new Vector2(box.X, box.Y)) < distance) { //checks that it finds it in a circle not a square
                        var character = (Character)box.Data;

                        // A character in stealth is passed over.
                        if (character.HasStatusEffect(StatusEffectType.STEALTH)) {
                            continue;
                        }

                        // Keeps the closest non-stealthed character, and on a tie keeps the one
                        // found first.
                        if (currentClosest == null) {
                            currentClosest = character;
                        }
                        else if (Vector2.Distance(character.Position, enemy.Position) <
                                 Vector2.Distance(currentClosest.Position, enemy.Position)) {
                            currentClosest = character;
                        }
                    }
                }

                return currentClosest;
            }
            catch (Exception e) {
                // Any failure during the search is logged and treated as no character found.
                Console.WriteLine(e);
            }

            return null;
        }

        /// <summary>
        /// Returns the entity id of the first enemy with the given enemy id that the square query
        /// yields, which need not be the closest, or -1 when there is none.
        /// </summary>
        public int FindNearestEnemy(ushort id, float distance) {
            var found = ConnectionManager.Instance.room.world.Find(enemy.Position.X - distance / 2,
                enemy.Position.Y - distance / 2, distance, distance, CollisionTag.ENEMY); //finds boxes within distance
            foreach (var box in found) {
                // This local shadows the enemy field inside the loop.
                var enemy = (Enemy)box.Data;
                if (enemy.enemyId == id) {
                    return enemy.entityId;
                }
            }

            return -1;
        }
    }
}
