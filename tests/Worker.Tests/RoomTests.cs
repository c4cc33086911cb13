/*
 * Exercises entity rules directly on an in-process Room. Each test builds characters from the stub
 * database files and enemies through the room. It then calls ability Use, projectile movement,
 * targeting or status-effect ticking itself, and reads the results from positions, projectile
 * lists and stat indices. Time is passed in explicitly, as the paused room clock plus offsets.
 * Character effects end by their lastClientTime and enemy effects by the room clock. The
 * constructor runs before each test, so every test starts with a fresh room.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Database.Models;
using Humper.Base;
using Newtonsoft.Json;
using Resources.Models;
using Worker.Rooms;
using Worker.Rooms.Entities.Characters;
using Worker.Rooms.Entities.Characters.Abilities;
using Worker.Rooms.Entities.Enemies;
using Worker.Rooms.Entities.Enemies.Behaviors.Realm;
using Worker.Rooms.Entities.Projectiles;
using Xunit;

namespace Worker.Tests
{
    /// <summary>
    /// Rules of the room's entities, in process on map 1 (walls: the border and the column x = 15,
    /// y = 5 to 14), its clock paused. Characters are built but not added to the room, so its tick
    /// leaves them alone.
    /// </summary>
    public class RoomTests
    {
        private readonly Room room;

        public RoomTests()
        {
            InProcess.Load();
            // The ConnectionManager singleton is created without a constructor and given this
            // room, much as Realm does for itself in RealmTests.
            ConnectionManager.Instance = (ConnectionManager)RuntimeHelpers.GetUninitializedObject(typeof(ConnectionManager));
            room = new Room(1);
            room.clock.paused = true;
            ConnectionManager.Instance.room = room;
        }

        /// <summary>
        /// Each call rereads characters.json and accounts.json. A talent key sets that leaf of the
        /// tree to 1 before the Character is built, together with a new DbVault for the account.
        /// </summary>
        private static Character NewCharacter(int id, Vector2 position, string talent = null)
        {
            string db = Path.Combine(WorkerRun.RepoRoot(), "stubs", "db");
            DbCharacter character = JsonConvert.DeserializeObject<DbCharacter[]>(File.ReadAllText(Path.Combine(db, "characters.json"))).First(c => c.id == id);
            if (talent != null)
            {
                character.talentTree[talent] = 1;
            }
            DbAccount account = JsonConvert.DeserializeObject<DbAccount[]>(File.ReadAllText(Path.Combine(db, "accounts.json"))).First(a => a.id == character.accountId);
            return new Character(new CharacterConnection(account, character, new DbVault(account.id), null, id), position);
        }

        private Enemy NewEnemy(Vector2 position)
        {
            // AddEnemy returns the new id, which fetches the enemy from the room.
            return room.enemies[room.AddEnemy(2, position)];
        }

        private static EnemyProjectile Fire(Enemy enemy)
        {
            ProjectileData data = new ProjectileData { speed = 10, lifetime = 2000, damage = new Damage { min = 1, max = 1 } };
            EnemyProjectile projectile = new EnemyProjectile(data, enemy.Position, 0, enemy);
            // The tests read the shot's position after this single HandleMovement call.
            projectile.HandleMovement();
            return projectile;
        }

        [Fact]
        public void AnEnemyShotStopsAtAWallOrAtAPlayerOnItsPath()
        {
            // The enemy fires along angle 0, toward growing x.
            Enemy enemy = NewEnemy(new Vector2(10.5f, 8.5f));
            // The shot's box is 10 wide: it starts inside the wall column, and stops where its
            // front meets the border (x = 28.5).
            Assert.Equal(23.5f, Fire(enemy).Position.X, 3);

            NewCharacter(2, new Vector2(20.5f, 8.5f));
            // The character at 20.5 is one unit wide, so its near edge is at 20; the shot's centre
            // stops at 20 − 5 = 15, short of the border.
            Assert.Equal(15f, Fire(enemy).Position.X, 3);
        }

        [Fact]
        public void AnEnemyFindsTheNearestPlayerWithinItsRange()
        {
            Enemy enemy = NewEnemy(new Vector2(5.5f, 10.5f));
            Character far = NewCharacter(2, new Vector2(11.5f, 10.5f));
            Character near = NewCharacter(4, new Vector2(5.5f, 13.5f));
            WolfBehavior behavior = new WolfBehavior(enemy);
            // The enemy is 6 units from far and 3 from near. A range of 25 takes near, and a range
            // of 2 reaches neither, giving null.
            Assert.Same(near, behavior.FindNearestCharacter(25));
            Assert.Null(behavior.FindNearestCharacter(2));

            // A character in stealth is passed over.
            near.AddStatusEffect(StatusEffectType.STEALTH, "Stealth", new StatModifierData[0], false, long.MaxValue);
            // The stealth effect ends at long.MaxValue, so it is still on, and far becomes the
            // nearest.
            Assert.Same(far, behavior.FindNearestCharacter(25));
        }

        [Fact]
        public void FrostNovaSlowsTheEnemiesInsideItsCircleOnly()
        {
            Character wizard = NewCharacter(4, new Vector2(5.5f, 10.5f));
            Enemy inside = NewEnemy(new Vector2(7.5f, 11.5f));
            Enemy outside = NewEnemy(new Vector2(9.5f, 10.5f));
            Assert.IsType<FrostNova>(wizard.abilities[FrostNova.ID]);
            // The circle is measured around the wizard: the cursor passed is zero, yet the enemy
            // at √5 ≈ 2.24 is slowed and the one 4 away is not.
            wizard.abilities[FrostNova.ID].Use(Vector2.Zero, Vector2.Zero, room.clock.Time);
            Assert.True(inside.HasStatusEffect(StatusEffectType.SLOW));
            // Stat 4 drops from its base of 100, seen in StatusEffectsEndOnTheirClocks, to 80.
            Assert.Equal(80, inside.stats[4].Value);
            Assert.False(outside.HasStatusEffect(StatusEffectType.SLOW));
        }
    
        [Fact]
        public void TheFreezeAugmentMakesFrostNovaStopEnemies()
        {
            // Leaf 5 of the wizard's tree.
            Character wizard = NewCharacter(4, new Vector2(5.5f, 10.5f), "5");
            Enemy inside = NewEnemy(new Vector2(7.5f, 11.5f));
            wizard.abilities[FrostNova.ID].Use(Vector2.Zero, Vector2.Zero, room.clock.Time);
            Assert.True(inside.HasStatusEffect(StatusEffectType.FREEZE));
            // With the augment the same stat goes to 0 instead of 80.
            Assert.Equal(0, inside.stats[4].Value);
        }

        [Fact]
        public void EruptionOfIceHitsSlowedEnemiesHarder()
        {
            // Leaf 6 of the wizard's tree.
            Character wizard = NewCharacter(4, new Vector2(5.5f, 10.5f), "6");
            Enemy slowed = NewEnemy(new Vector2(7.5f, 11.5f));
            Enemy plain = NewEnemy(new Vector2(7.5f, 9.5f));
            // This modifier halves stat 4, from 100 to 50 as in StatusEffectsEndOnTheirClocks, and
            // never ends.
            slowed.AddStatusEffect(StatusEffectType.Slowed, "Slowed", new[] { new StatModifierData(4, -0.5f, StatModifierType.Multiplicative) }, false, long.MaxValue);
            int health = plain.stats[17].Value;
            wizard.abilities[FrostNova.ID].Use(Vector2.Zero, Vector2.Zero, room.clock.Time);
            // Both enemies start with the same stat 17, read from plain; the slowed one loses 150
            // and the plain one 100.
            Assert.Equal(health - 150, slowed.stats[17].Value);
            Assert.Equal(health - 100, plain.stats[17].Value);
        }

        [Fact]
        public void FlameNovaBurnsTheEnemyItHits()
        {
            // Leaf 38 of the wizard's tree.
            Character wizard = NewCharacter(4, new Vector2(5.5f, 10.5f), "38");
            Enemy enemy = NewEnemy(new Vector2(6.5f, 10.5f));
            wizard.abilities[FlameNova.ID].Use(Vector2.Zero, enemy.Position, room.clock.Time);
            wizard.lastClientTime = room.clock.Time;
            // The hit is reported by hand on the first projectile, with the enemy's id and the
            // room time given as both times.
            wizard.projectiles.Values.First().OnHit(enemy.entityId, room.clock.Time, room.clock.Time);
            Assert.True(enemy.HasStatusEffect(StatusEffectType.BURNED));
        }

        [Fact]
        public void FlareSpawnsItsShotsEvenlyAroundTheCursor()
        {
            // Leaf 41 of the wizard's tree: twelve shots, 30 degrees apart, 8 from the cursor.
            Character wizard = NewCharacter(4, new Vector2(5.5f, 10.5f), "41");
            Vector2 mouse = new Vector2(10.5f, 10.5f);
            wizard.abilities[Flare.ID].Use(Vector2.Zero, mouse, room.clock.Time);
            Assert.Equal(12, wizard.projectiles.Count);
            // Two of the twelve start points, at +8 on y and −8 on x from the cursor, are matched
            // within 0.01.
            Assert.Contains(wizard.projectiles.Values, p => Vector2.Distance(p.startPos, mouse + new Vector2(0, 8)) < 0.01f);
            Assert.Contains(wizard.projectiles.Values, p => Vector2.Distance(p.startPos, mouse + new Vector2(-8, 0)) < 0.01f);
        }

        [Fact]
        public void FeyBarrageStartsItsBonusAgainOnEveryCast()
        {
            // Leaf 32 of the wizard's tree. The follow-up casts of a chain come from its pending
            // entries; after the twelfth missile a new cast starts a new chain.
            Character wizard = NewCharacter(4, new Vector2(5.5f, 10.5f), "32");
            for (int i = 0; i < 13; i++)
            {
                // Cast i is timed 250·i after the room time, so the thirteenth cast falls 3000
                // later.
                wizard.abilities[FeyBarrage.ID].Use(Vector2.Zero, new Vector2(10.5f, 10.5f), room.clock.Time + 250 * i);
            }
            CharacterProjectile[] missiles = wizard.projectiles.Values.ToArray();
            Assert.True(missiles[1].damage > missiles[0].damage);
            // Missile 12 belongs to the new chain and matches missile 0.
            Assert.Equal(missiles[0].damage, missiles[12].damage);
        }

        [Fact]
        public void GuardiansShoutArmorsAlliesWithinFiveUnitsOnTheRoomClock()
        {
            // Leaf 8 of the warrior's tree; the caster's clock runs 10 s ahead of the room's.
            Character warrior = NewCharacter(1, new Vector2(5.5f, 10.5f), "8");
            Character ally = NewCharacter(2, new Vector2(9.5f, 10.5f));
            // The ally stands 4 units from the warrior, inside five.
            warrior.abilities[GuardiansShout.ID].Use(Vector2.Zero, Vector2.Zero, room.clock.Time + 10000);
            Assert.True(ally.HasStatusEffect(StatusEffectType.Armored));
            ally.lastClientTime = room.clock.Time + 3001;
            ally.TickStatusEffects();
            // The armor is gone by room time + 3001. Had it been timed from the cast at room time
            // + 10000, it would still be on at that point.
            Assert.False(ally.HasStatusEffect(StatusEffectType.Armored));
        }

        [Fact]
        public void MarkedShotNeedsItsOwnLeafAndShootsMarkedEnemiesWithinEightUnits()
        {
            // Leaves 26 Hunter's Mark, 29 Marked Shot and 30 its augment, sent augment first.
            Character archer = NewCharacter(2, new Vector2(5.5f, 10.5f));
            // Eleven points cover the three leaves asked for, since SetAbilities returns true.
            archer.connection.dbCharacter.skillPoints = 11;
            // The leaves are sent augment first, yet they are accepted, and the augment shows as
            // entry 0 of the ability's augments.
            Assert.True(archer.SetAbilities(new System.Collections.Generic.Dictionary<int, int> { { 30, 1 }, { 29, 1 }, { 26, 1 } }));
            Assert.Contains(0, archer.abilities[MarkedShot.ID].augments);

            Enemy enemy = NewEnemy(new Vector2(12.5f, 10.5f));
            enemy.AddStatusEffect(StatusEffectType.Marked, "Marked", new StatModifierData[0], false, long.MaxValue);
            archer.abilities[MarkedShot.ID].Use(Vector2.Zero, Vector2.Zero, room.clock.Time);
            // The marked enemy is 7 units away, within eight, and exactly one shot is made.
            Assert.Single(archer.projectiles);
        }

        [Fact]
        public void StatusEffectsEndOnTheirClocks()
        {
            // Spawn invincibility lasts 3 s of the character's client time.
            Character character = NewCharacter(2, new Vector2(5.5f, 10.5f));
            Assert.True(character.HasStatusEffect(StatusEffectType.Invincible));
            // A client time 3001 past the room time is just over the 3 s.
            character.lastClientTime = room.clock.Time + 3001;
            character.TickStatusEffects();
            Assert.False(character.HasStatusEffect(StatusEffectType.Invincible));

            // An enemy's effects end on the room's clock.
            Enemy enemy = NewEnemy(new Vector2(7.5f, 11.5f));
            // The effect's end time has already passed when it is added, yet it halves stat 4 to
            // 50 until the next tick removes it.
            enemy.AddStatusEffect(StatusEffectType.Slowed, "Slowed", new[] { new StatModifierData(4, -0.5f, StatModifierType.Multiplicative) }, false, room.clock.Time - 1);
            Assert.Equal(50, enemy.stats[4].Value);
            enemy.TickStatusEffects();
            Assert.Equal(100, enemy.stats[4].Value);
        }
    }
}
