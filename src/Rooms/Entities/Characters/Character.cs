/*
 * Runs the server-side state of one player's character in a room. The constructor loads inventory
 * and vault from the connection's database records and registers equipped items as stat sources.
 * Each Tick then applies queued status effects, regeneration, queued client packets, trade
 * bookkeeping, pending abilities, projectile expiry and the death check. Timing compares against
 * lastClientTime, which only moves forward, while cooldowns and expiries use the room clock.
 * Output goes either to the room, whole or nearby, or into personalPacketsToSend for this player
 * alone. Trades pair two characters through currentTrade and swap backpack items once both accept;
 * death pays currency from xp, saves the account and disposes the character.
 */
using Database;
using Database.Models;
using Humper.Base;
using Resources;
using Resources.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Worker.Packets;
using Worker.Packets.Client;
using Worker.Packets.Server;
using Worker.Rooms.Entities.Characters.Abilities;
using Worker.Rooms.Entities.Characters.Events;
using Worker.Rooms.Entities.Characters.Inventory;
using Worker.Rooms.Entities.Characters.Stats;
using Worker.Rooms.Entities.Projectiles;

namespace Worker.Rooms.Entities.Characters
{
    public class Character : CharacterClass
    {
        private long _lastClientTime;
        public long lastClientUpdate;
        /// <summary>
        /// Room-clock time of the last successful teleport; TryTeleport refuses another within
        /// 10000 ms of it.
        /// </summary>
        public long lastTpTime;
        public int projId;
        /// <summary>
        /// Room-clock time at which TickRegen last applied regeneration; starts at 0.
        /// </summary>
        private long lastRegenTime;
        public bool ready;
        public CharacterInventory inventory;
        public CharacterVault vault;
        /// <summary>
        /// Direction pair handed to every pending ability's Use in Tick; starts as two zero
        /// vectors.
        /// </summary>
        public Tuple<Vector2, Vector2> lastInput;
        /// <summary>
        /// Position snapshot taken each tick before client packets run, so Tick can detect
        /// movement.
        /// </summary>
        public Vector2 lastPosition;
        /// <summary>
        /// Effects waiting for the client clock: each pairs the room-clock time it was queued at
        /// with its data.
        /// </summary>
        public readonly List<Tuple<long, StatusEffectData>> pendingStatusEffects;
        public bool dead;
        /// <summary>
        /// Milliseconds, used both for the trade start window and for the invincibility granted on
        /// spawn and teleport.
        /// </summary>
        public const int TRADE_TIMER = 3000;
        /// <summary>
        /// Level cap: at or above it AddXp neither caps awards nor levels the character up.
        /// </summary>
        public const int MAX_LEVEL = 50;
        /// <summary>
        /// Client clock as last reported. The setter ignores any lower value: with 500 stored,
        /// assigning 480 leaves 500 and assigning 520 stores 520. Pending status effects, abilities
        /// and projectile lifetimes are all timed against it.
        /// </summary>
        public long lastClientTime
        {
            get
            {
                return _lastClientTime;
            }
            set
            {
                _lastClientTime = value > _lastClientTime ? value : _lastClientTime;
            }
        }
        /// <summary>
        /// Builds the character from the connection's stored records: the base class gets the saved
        /// stats, inventory and vault wrap the stored item lists, and both inventory events are
        /// hooked so later slot changes update stats and reach the room.
        /// </summary>
        public Character(CharacterConnection newConnection, Vector2 startPos) : base(newConnection, newConnection.dbCharacter.stats, startPos)
        {
            projectiles = new Dictionary<int, CharacterProjectile>();
            lastInput = new Tuple<Vector2, Vector2>(new Vector2(0, 0), new Vector2(0, 0));
            inventory = new CharacterInventory(connection.dbCharacter.inventory);
            vault = new CharacterVault(connection.dbVault.chests);
            pendingStatusEffects = new List<Tuple<long, StatusEffectData>>();
            inventory.OnStorageChanged += OnInventoryChanged;
            inventory.OnUseItem += OnUseItem;
            // Only slots 0–5 contribute stats; each non-empty item registers both its own
            // modifiers and its item data's modifiers, keyed by the item, the same key
            // OnInventoryChanged later passes to RemoveSource.
            for (int i = 0; i < 6; i++)
            {
                DbItem item = inventory.items[i];
                if (!item.IsEmpty())
                {
                    AddSource(item.statModifiers, item);
                    AddSource(item.itemData.statModifiers, item);
                }
            }
            ClearPackets();
            SetAbilities(connection.dbCharacter.talentTree);
            SetLevel();
            SetupTrade();
            // A new character starts invincible for TRADE_TIMER ms of room clock, and the room is
            // sent the matching effect packet.
            AddStatusEffect(StatusEffectType.Invincible, "Invincible", new StatModifierData[0], false, ConnectionManager.Instance.room.clock.Time + TRADE_TIMER);
            ConnectionManager.Instance.room.AddPacket(new StatusEffectPacket(entityId, StatusEffectType.Invincible, "Invincible", new StatModifierData[0], false, ConnectionManager.Instance.room.clock.Time + TRADE_TIMER));
            // Set last so Tick skips the character until construction is complete.
            ready = true;
        }
        /// <summary>
        /// Logs when the client's reported time lies outside the window from 350 ms behind to 250
        /// ms ahead of the room clock; with the room clock at 10000, values from 9650 to 10250
        /// pass.
        /// </summary>
        private void TimeCheck()
        {
            if (lastClientTime > ConnectionManager.Instance.room.clock.Time + 250 ||
                lastClientTime < ConnectionManager.Instance.room.clock.Time - 100 - 250)
            {
                Console.WriteLine(string.Format("Client time [{0}] > server time [{1}], disconnecting", lastClientTime, ConnectionManager.Instance.room.clock.Time));
            }
        }
        /// <summary>
        /// Queues an effect stamped with the current room-clock time instead of applying it; Tick
        /// applies it once lastClientTime reaches that stamp, lasting until stamp plus duration.
        /// </summary>
        public void AddStatusEffect(long time, StatusEffectType id, string name, StatModifierData[] modifiers, bool isContinuous, int duration)
        {
            Tuple<long, StatusEffectData> pair = new Tuple<long, StatusEffectData>(ConnectionManager.Instance.room.clock.Time, new StatusEffectData(id, name, modifiers, duration, isContinuous));
            pendingStatusEffects.Add(pair);
        }
        /// <summary>
        /// Handles the inventory's use event, where sender carries the slot index. Every active
        /// event of the item's data is activated in order, and e.shouldDestroy ends up holding the
        /// result of the last one.
        /// </summary>
        private void OnUseItem(object sender, OnUseItemEventArgs e)
        {
            int slot = (int)sender;
            DbItem item = inventory.items[slot];
            for (int i = 0; i < item.itemData.actives.Length; i++)
            {
                ItemEvent current = item.itemData.actives[i];
                e.shouldDestroy = Event.actives[current.id].Activate(this, current.args, slot);
            }
        }
        /// <summary>
        /// Fires for each slot change with sender as the slot index. In slots 0–5 the old item's
        /// sources are removed and both modifier sets of the new item added; a change in any slot
        /// is broadcast to the room as an inventory packet.
        /// </summary>
        private void OnInventoryChanged(object sender, OnStorageChangedEventArgs e)
        {
            int index = (int)sender;
            if (index < 6)
            {
                if (!e.oldItem.IsEmpty())
                {
                    RemoveSource(e.oldItem);
                }
                if (!e.newItem.IsEmpty())
                {
                    AddSource(e.newItem.statModifiers, e.newItem);
                    AddSource(e.newItem.itemData.statModifiers, e.newItem);
                }
            }
            ConnectionManager.Instance.room.AddPacket(new InventoryPacket(entityId, index, e.newItem));
        }
        /// <summary>
        /// Does nothing until ready is set. Order matters: queued effects apply first, the position
        /// is saved before client packets run so a move in those packets shows as a distance
        /// change, and death is checked last after regen, abilities and projectile expiry.
        /// </summary>
        public override void Tick()
        {
            if (ready)
            {
                // An effect queued at 5000 with duration 2000 applies on the first tick with
                // lastClientTime at or above 5000 and runs until 7000.
                for (int i = 0; i < pendingStatusEffects.Count; i++)
                {
                    if (lastClientTime >= pendingStatusEffects[i].Item1)
                    {
                        StatusEffectData data = pendingStatusEffects[i].Item2;
                        AddStatusEffect(data.id, data.name, data.statModifiers, data.isContinuous, pendingStatusEffects[i].Item1 + data.duration);
                        pendingStatusEffects.RemoveAt(i);
                    }
                }
                lastPosition = Position;
                TickRegen();
                HandlePackets();
                TickTradeRequests();
                // Any change since the snapshot, however small, broadcasts a MovePacket to the
                // whole room with -1 as its last argument.
                if (Vector2.Distance(Position, lastPosition) > 0)
                {
                    ConnectionManager.Instance.room.AddPacket(new MovePacket(entityId, Position, -1));
                }
                // Pending abilities fire once client time reaches nextTime. Removal is guarded by
                // Contains in case the entry is no longer listed after Use; stepping i back makes
                // the loop revisit the slot that shifted down.
                for (int i = 0; i < abilitiesToProcess.Count; i++)
                {
                    PendingAbility ab = abilitiesToProcess[i];
                    if (lastClientTime >= ab.nextTime)
                    {
                        ab.ability.Use(lastInput.Item1, lastInput.Item2, lastClientTime);
                        if (abilitiesToProcess.Contains(ab))
                        {
                            abilitiesToProcess.Remove(ab);
                            i--;
                        }
                    }
                }
                // A copy of the values is iterated so the dictionary can change during Invoke or
                // Dispose. A projectile expires after its lifetime plus one room-clock delta: with
                // lifetime 1000 and delta 50, one started at 2000 expires when lastClientTime
                // reaches 3050.
                CharacterProjectile[] childrenArray = projectiles.Values.ToArray();
                for (int i = 0; i < childrenArray.Length; i++)
                {
                    if (lastClientTime - childrenArray[i].startTime >= childrenArray[i].projectileData.lifetime + ConnectionManager.Instance.room.clock.DeltaTime)
                    {
                        childrenArray[i].Invoke();
                        childrenArray[i].Dispose();
                    }
                }
                // The dead flag keeps the death notice and KillChar from repeating on later ticks;
                // Hit runs the same check.
                if (stats[17].Value < 1 && !dead)
                {
                    ConnectionManager.Instance.room.AddPacket(new ChatInfoPacket(connection.dbAccount.username + " has died.", 255, 255, 0));
                    KillChar();
                    dead = true;
                }
            }
        }

        /// <summary>
        /// Runs at most once per elapsed second of room clock and scales by the actual elapsed
        /// time. With stats[6] at 20, health regen is 20 * 0.11 + 1 = 3.2 per second; after 1.5 s
        /// that is 4.8, truncated to 4 and added to stats[17]. stats[7] feeds stats[18] the same
        /// way at 0.15 per point, and nearby players get the new values with stats[8].
        /// </summary>
        public void TickRegen()
        {
            if (ConnectionManager.Instance.room.clock.Time - lastRegenTime > 1000)
            {
                float dt = (ConnectionManager.Instance.room.clock.Time - lastRegenTime) / 1000f;
                float healthRegen = stats[6].Value * 0.11f + 1f;
                float arcRegen = stats[7].Value * 0.15f + 1f;
                stats[17].AddModifier(new StatModifier((int)(healthRegen * dt), StatModifierType.FlatBonus));
                stats[18].AddModifier(new StatModifier((int)(arcRegen * dt), StatModifierType.FlatBonus));
                lastRegenTime = ConnectionManager.Instance.room.clock.Time;
                ConnectionManager.Instance.room.AddPacketNearby(new CharacterRegenPacket(entityId, stats[17].Value, stats[18].Value, stats[8].Value), Position);
            }
        }

        /// <summary>
        /// Tears down in order: inventory handlers are detached, abilities disposed and cleared,
        /// the room told to destroy the entity, the character removed from the room's table through
        /// RemoveCharacter and, if still present, a direct Remove, and the hitbox disposed last.
        /// </summary>
        public override void Dispose()
        {
            inventory.OnStorageChanged -= OnInventoryChanged;
            inventory.OnUseItem -= OnUseItem;
            Ability[] children = abilities.Values.ToArray();
            foreach (Ability child in children)
            {
                child.Dispose();
            }
            abilities.Clear();
            ConnectionManager.Instance.room.AddPacket(new DestroyPacket(entityId));
            ConnectionManager.Instance.room.RemoveCharacter(connection.connectionId);
            if (ConnectionManager.Instance.room.characters.ContainsKey(connection.connectionId))
            {
                ConnectionManager.Instance.room.characters.Remove(connection.connectionId);
            }
            hitbox.Dispose();
        }

        /// <summary>
        /// Acts only while the character is still in the room's table, which Dispose removes it
        /// from, so a second call does nothing. The reward is xp / 1000 by integer division added
        /// to the first currency slot, e.g. 4500 xp pays 4; the death packet goes straight to this
        /// player, then the database records the death and the account is saved before disposal.
        /// </summary>
        public void KillChar()
        {
            if (ConnectionManager.Instance.room.characters.ContainsKey(connection.connectionId))
            {
                int totalCurrency = connection.dbCharacter.xp / 1000;
                connection.dbAccount.currency[0] += totalCurrency;
                ServerMessagePacket smp = new ServerMessagePacket();
                smp.packets.Add(new DeathPacket(totalCurrency));
                ConnectionManager.Instance.SendPacketToPlayer(connection.connectionId, smp);
                DatabaseContainer.Instance.KillCharacter(connection.dbCharacter);
                DatabaseContainer.Instance.SaveAccount(connection.dbAccount, connection.dbSkins, connection.dbVault);
                Dispose();
            }
        }

        /// <summary>
        /// Dispatches a chat command by its numeric id; every action needs the account's rank to be
        /// exactly 7, while the not-found replies for Give and Spawn go out whatever the rank.
        /// </summary>
        public void HandleCommand(int command, string args)
        {
            switch ((Commands)command)
            {
                case Commands.Give:
                    ushort itemId = Convert.ToUInt16(args);
                    if (ResourceContainer.Instance.items.ContainsKey(itemId))
                    {
                        if (connection.dbAccount.rank == 7)
                        {
                            bool found = true;
                            // Backpack slots are 6 through 21 and the item goes into the first
                            // with id 0; found stays true only when no slot was empty, and then
                            // the full message is sent.
                            for (int i = 6; i < 22; i++)
                            {
                                if (connection.dbCharacter.inventory[i].id == 0)
                                {
                                    found = false;
                                    DbItem item = DbItem.Create(itemId);
                                    inventory.Set(item, i);
                                    break;
                                }
                            }
                            if (found)
                            {
                                personalPacketsToSend.Add(new ChatInfoPacket("Your inventory is full.", 255, 0, 0));
                            }
                        }
                    }
                    else
                    {
                        personalPacketsToSend.Add(new ChatInfoPacket("Item not found.", 255, 0, 0));
                    }
                    break;
                case Commands.Spawn:
                    ushort enemyId = Convert.ToUInt16(args);
                    if (ResourceContainer.Instance.enemies.ContainsKey(enemyId))
                    {
                        if (connection.dbAccount.rank == 7)
                        {
                            ConnectionManager.Instance.room.AddEnemy(enemyId, hitbox.GetPosition());
                        }
                    }
                    else
                    {
                        personalPacketsToSend.Add(new ChatInfoPacket("Enemy not found.", 255, 0, 0));
                    }
                    break;
                case Commands.Stats:
                    if (connection.dbAccount.rank == 7)
                    {
                        string[] statsArgs = args.Split(' ');
                        // Needs exactly two space-separated integers, a stat id and a new base
                        // value; any other count is ignored and a conversion failure is swallowed
                        // by the empty catch.
                        if (statsArgs.Length == 2)
                        {
                            try
                            {
                                int statId = Convert.ToInt32(statsArgs[0]);
                                int statValue = Convert.ToInt32(statsArgs[1]);
                                // Only ids 0–7 are accepted, the same range AddXp raises on
                                // level-up; the new base value is broadcast to the room.
                                if (statId >= 0 && statId < 8)
                                {
                                    ((BaseStat)stats[statId]).BaseValue = statValue;
                                    StatsPacket stp = new StatsPacket(entityId, statId, ((BaseStat)stats[statId]).BaseValue);
                                    ConnectionManager.Instance.room.AddPacket(stp);
                                }
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                    break;
                case Commands.Ban:
                    if (connection.dbAccount.rank == 7)
                    {
                        string username = args.Trim().ToLower();
                        // Matches usernames case-insensitively among characters in this room only;
                        // a user who is not here is not found and nothing happens.
                        Character ch = ConnectionManager.Instance.room.characters.Values.Where(x => x.connection.dbAccount.username.ToLower().Equals(username)).FirstOrDefault();
                        if (ch != null)
                        {
                            DatabaseContainer.Instance.BanAccount(ch.connection.dbAccount.id);
                            ConnectionManager.Instance.Disconnect(ch.connection.connectionId, true);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        public event EventHandler<OnProjectileDestroyedEventArgs> OnHit;
        public event EventHandler<OnProjectileDestroyedEventArgs> OnBlock;
        /// <summary>
        /// Applies an enemy projectile reported as hitting this character. OnHit fires for every
        /// known projectile, even one that then deals no damage; unknown ids are only logged.
        /// </summary>
        public void Hit(int projId, long clientTime)
        {
            if (ConnectionManager.Instance.room.enemyProjectiles.ContainsKey(projId))
            {
                EnemyProjectile proj = ConnectionManager.Instance.room.enemyProjectiles[projId];
                OnHit?.Invoke(proj, new OnProjectileDestroyedEventArgs(proj.owner, this, clientTime));
                // Seeded with the projectile's entity id, so the dodge and block rolls come out
                // the same each time that projectile is processed. If the first roll is below
                // stats[13] / 100, e.g. 0.12 against 15, no damage or effects are applied.
                Random entityRandom = new Random(proj.entityId);
                if (entityRandom.NextDouble() < stats[13].Value / 100f)
                {
                }
                else
                {
                    int damage = proj.damage;
                    if (!proj.projectileData.armorPiercing)
                    {
                        // Unless the projectile is armor-piercing, damage drops by stats[10] / 7
                        // truncated: 35 gives 5, 20 gives 2.
                        damage -= (int)(stats[10].Value / 7f);
                    }
                    // A second roll below stats[11] / 100 blocks, subtracting stats[12] and
                    // raising OnBlock; the result is then floored at 0 so a hit never heals.
                    if (entityRandom.NextDouble() < (stats[11].Value / 100f))
                    {
                        damage -= stats[12].Value;
                        OnBlock?.Invoke(proj, new OnProjectileDestroyedEventArgs(proj.owner, this, clientTime));
                    }
                    if (damage < 0)
                    {
                        damage = 0;
                    }
                    stats[17].AddModifier(new StatModifier(-damage, StatModifierType.FlatBonus));
                    if (stats[17].Value < 1)
                    {
                        Console.WriteLine("killed by " + damage);
                    }
                    // Effects from the projectile end at the client-reported hit time plus their
                    // duration.
                    if (proj.projectileData.statusEffects != null)
                    {
                        for (int i = 0; i < proj.projectileData.statusEffects.Length; i++)
                        {
                            StatusEffectData seffect = proj.projectileData.statusEffects[i];
                            AddStatusEffect(seffect.id, seffect.name, seffect.statModifiers, seffect.isContinuous, clientTime + seffect.duration);
                        }
                    }
                }
                // Evaluated even after a dodge. On death the notice goes to the room and KillChar
                // runs instead of the hit packet; otherwise nearby players get the hit with the
                // projectile owner's id.
                if (stats[17].Value < 1 && !dead)
                {
                    ConnectionManager.Instance.room.AddPacket(new ChatInfoPacket(connection.dbAccount.username + " has died.", 255, 255, 0));
                    KillChar();
                    dead = true;
                } else
                {
                    ConnectionManager.Instance.room.AddPacketNearby(new HitPacket(entityId, projId, proj.owner.entityId), hitbox.GetPosition());
                }
            }
            else
            {
                Console.WriteLine("can't find projectile " + projId);
            }
        }
        public List<ClientMessagePacket> packetsToHandle
        {
            get;
            private set;
        }
        public List<RoomServerPacket> personalPacketsToSend
        {
            get;
            private set;
        }
        /// <summary>
        /// Replaces both packet lists with new empty ones; the constructor calls it so the lists
        /// exist before anything is queued.
        /// </summary>
        public void ClearPackets()
        {
            packetsToHandle = new List<ClientMessagePacket>();
            personalPacketsToSend = new List<RoomServerPacket>();
        }
        /// <summary>
        /// Processes every client message queued since the last tick, running TickStatusEffects
        /// after each one that carries a packet list, then empties the queue. An exception is
        /// logged and drops the rest of this tick's messages.
        /// </summary>
        public void HandlePackets()
        {
            try
            {
                if (packetsToHandle.Count > 0)
                {
                    for (int i = 0; i < packetsToHandle.Count; i++)
                    {
                        if (packetsToHandle[i].packets != null)
                        {
                            HandlePacket(packetsToHandle[i].packets);
                            TickStatusEffects();
                        }
                    }
                    packetsToHandle.Clear();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                packetsToHandle.Clear();
            }
        }
        /// <summary>
        /// Each packet handles itself against this character; null entries are skipped.
        /// </summary>
        public void HandlePacket(List<WorldClientPacket> packets)
        {
            for (int i = 0; i < packets.Count; i++)
            {
                WorldClientPacket packet = packets[i];
                if (packet != null)
                {
                    packet.Handle(this);
                }
            }
        }
        /// <summary>
        /// The current tree is reset before the new one is applied; if SetAbilities rejects it the
        /// player is disconnected, otherwise the room receives the stored talent tree.
        /// </summary>
        public void UpdateTalentTree(Dictionary<int, int> tree)
        {
            ResetTree();
            if (!SetAbilities(tree))
            {
                ConnectionManager.Instance.Disconnect(connection.connectionId, true);
                Console.WriteLine("Invalid talent tree, disconnecting.");
            }
            else
            {
                ConnectionManager.Instance.room.AddPacket(new AllyTalentPacket(entityId, connection.dbCharacter.talentTree));
            }
        }
        
        /// <summary>
        /// Teleports to another character in this room by entity id, with a 10000 ms room-clock
        /// cooldown: 4000 ms after the last teleport the player is told to wait 6 seconds. The
        /// cooldown restarts only when the target exists; the move ignores collisions, grants
        /// invincibility and sends the client its new position.
        /// </summary>
        public void TryTeleport(int targetId, long clientTime)
        {
            if (lastTpTime + 10000 > ConnectionManager.Instance.room.clock.Time)
            {
                var secondsLeft = (lastTpTime + 10000 - ConnectionManager.Instance.room.clock.Time) / 1000f;
                personalPacketsToSend.Add(new ChatInfoPacket("Please wait " + secondsLeft + " seconds before teleporting again.", 255, 0, 0));
                return;
            }
            Character ch = ConnectionManager.Instance.room.characters.Values.Where(x => x.entityId == targetId).FirstOrDefault();
            if (ch != null)
            {
                lastTpTime = ConnectionManager.Instance.room.clock.Time;
                SetPosition(ch.hitbox.GetPosition(), clientTime, Humper.Responses.CollisionResponses.None);
                AddStatusEffect(StatusEffectType.Invincible, "Invincible", new StatModifierData[0], false, clientTime + TRADE_TIMER);
                ConnectionManager.Instance.room.AddPacket(new StatusEffectPacket(entityId, StatusEffectType.Invincible, "Invincible", new StatModifierData[0], false, ConnectionManager.Instance.room.clock.Time + TRADE_TIMER));
                personalPacketsToSend.Add(new TeleportPacket(Position));
            }
        }
        public void AddPersonalPacket(RoomServerPacket packet)
        {
            personalPacketsToSend.Add(packet);
        }
        public Dictionary<int, CharacterProjectile> projectiles
        {
            get;
            private set;
        }
        /// <summary>
        /// Fans number projectiles around the given direction, space degrees apart, starting from
        /// the highest angle. For 90 degrees, number 3 and space 10, total is 20 and the angles are
        /// 100, 90 and 80. Each records the given time and is registered under its id so Tick can
        /// expire it.
        /// </summary>
        public CharacterProjectile[] Shoot(float radian, int number, float space, ProjectileData projectileData, Vector2 startPos, long time)
        {
            CharacterProjectile[] ret = new CharacterProjectile[number];
            float startAngle = Maths.ToDegrees(radian);
            float total = (number - 1) * space;
            for (int i = 0; i < number; i++)
            {
                float newRadian = startAngle + (total / 2) - (i * space);
                ret[i] = new CharacterProjectile(projectileData, startPos, Maths.ToRadians(newRadian), this);
                ret[i].startTime = time;
                projectiles.Add(ret[i].projectileId, ret[i]);
            }
            return ret;
        }
        /// <summary>
        /// Adds the whole amount or nothing: with 40 points, adding 2 would pass 41 and is refused,
        /// adding 1 reaches 41. Only the owner is told the new total.
        /// </summary>
        public void AddSkillPoint(int amount)
        {
            if (!(connection.dbCharacter.skillPoints + amount > 41))
            {
                connection.dbCharacter.skillPoints += amount;
                SkillPointsPacket spp = new SkillPointsPacket(connection.dbCharacter.skillPoints);
                personalPacketsToSend.Add(spp);
            }            
        }
        /// <summary>
        /// Incoming trade requests: requester connection id mapped to the room-clock time when the
        /// request lapses.
        /// </summary>
        public Dictionary<int, long> tradeRequests
        {
            get;
            private set;
        }
        public Trade currentTrade
        {
            get;
            private set;
        }
        public void SetupTrade()
        {
            tradeRequests = new Dictionary<int, long>();
            currentTrade = null;
        }
        public void CancelTrade()
        {
            currentTrade = null;
        }
        /// <summary>
        /// Marks this side's trade accepted. If the partner's trade already reports ready, items
        /// are swapped; otherwise the partner is told this side accepted. Nothing happens without a
        /// trade or when the partner has left the room.
        /// </summary>
        public void AcceptTrade()
        {
            if (currentTrade != null && ConnectionManager.Instance.room.characters.ContainsKey(currentTrade.otherId))
            {
                currentTrade.Accept();
                Character other = ConnectionManager.Instance.room.characters[currentTrade.otherId];
                List<DbItem> givenItems = new List<DbItem>();
                List<DbItem> receivedItems = new List<DbItem>();
                if (other.currentTrade.ready)
                {
                    // Each side takes the other's offers into its empty or offered backpack slots;
                    // when either lacks the room, nothing moves.
                    bool fits = Enumerable.Range(6, 16).Count(i => inventory.items[i].IsEmpty() || currentTrade.offers[i - 6]) >= other.currentTrade.offers.Count(o => o)
                        && Enumerable.Range(6, 16).Count(i => other.inventory.items[i].IsEmpty() || other.currentTrade.offers[i - 6]) >= currentTrade.offers.Count(o => o);
                    // Each offer index v = i - 6 covers backpack slot i; every offered item is
                    // taken out of its owner's backpack, leaving that slot free for incoming
                    // items.
                    for (int i = 6; fits && i < 22; i++)
                    {
                        int v = i - 6;
                        if (currentTrade.offers[v])
                        {
                            givenItems.Add(inventory.items[i]);
                            inventory.Delete(i);
                        }
                        if (other.currentTrade.offers[v])
                        {
                            receivedItems.Add(other.inventory.items[i]);
                            other.inventory.Delete(i);
                        }
                    }
                    // Refills empty slots in ascending order, each list in offer order: if this
                    // side gave slots 8 and 10 and received one item, it lands in slot 8. When
                    // fits is false both lists are empty and nothing moves.
                    for (int i = 6; i < 22; i++)
                    {
                        if (inventory.items[i].IsEmpty() && receivedItems.Count > 0)
                        {
                            inventory.Set(receivedItems[0], i);
                            receivedItems.RemoveAt(0);
                        }
                        if (other.inventory.items[i].IsEmpty() && givenItems.Count > 0)
                        {
                            other.inventory.Set(givenItems[0], i);
                            givenItems.RemoveAt(0);
                        }
                    }
                    // When one side lacks the room, the trade is cancelled on both sides.
                    if (fits)
                    {
                        // Each player gets its complete item list and the trade is cleared on both
                        // sides.
                        personalPacketsToSend.Add(new TradeFinishPacket(inventory.items));
                        other.personalPacketsToSend.Add(new TradeFinishPacket(other.inventory.items));
                        other.currentTrade = null;
                        currentTrade = null;
                    }
                    else
                    {
                        personalPacketsToSend.Add(new ChatInfoPacket("Your inventories are too full, the trade has been cancelled", 255, 0, 0));
                        other.personalPacketsToSend.Add(new ChatInfoPacket("Your inventories are too full, the trade has been cancelled", 255, 0, 0));
                        personalPacketsToSend.Add(new TradeCancelPacket());
                        other.personalPacketsToSend.Add(new TradeCancelPacket());
                        other.CancelTrade();
                        CancelTrade();
                    }
                }
                else
                {
                    other.personalPacketsToSend.Add(new TradeAcceptPacket());
                }                
            }
        }
        /// <summary>
        /// Opens a trade keyed by the partner's connection id, tells this player it ends
        /// TRADE_TIMER ms ahead on the room clock, and discards all pending requests.
        /// </summary>
        public void StartTrade(Character other)
        {
            currentTrade = new Trade(other.connection.connectionId);
            TradeStartPacket tsp = new TradeStartPacket(other.entityId, ConnectionManager.Instance.room.clock.Time + TRADE_TIMER);
            personalPacketsToSend.Add(tsp);
            tradeRequests.Clear();
        }
        /// <summary>
        /// Holds other's request on this character for 15000 ms and invites this player by name; a
        /// repeat while one is held tells the requester instead.
        /// </summary>
        public void AddTradeRequest(Character other)
        {
            if (!tradeRequests.ContainsKey(other.connection.connectionId))
            {
                tradeRequests.Add(other.connection.connectionId, ConnectionManager.Instance.room.clock.Time + 15000);
                string name = other.connection.dbAccount.username;
                personalPacketsToSend.Add(new ChatInfoPacket(name + " would like to trade with you, to accept, type /trade " + name, 255, 255, 0));
            }
            else
            {
                other.personalPacketsToSend.Add(new ChatInfoPacket("You have already sent an active trade request to " + connection.dbAccount.username, 255, 255, 0));
            }
        }
        /// <summary>
        /// During a trade, cancels it once the partner's connection is gone from the room.
        /// Otherwise prunes lapsed requests, but only on ticks whose room-clock time is a multiple
        /// of 25, so a lapsed request can linger until such a tick.
        /// </summary>
        public void TickTradeRequests()
        {
            if (currentTrade != null)
            {
                if (!ConnectionManager.Instance.room.characters.ContainsKey(currentTrade.otherId))
                {
                    personalPacketsToSend.Add(new TradeCancelPacket());
                    personalPacketsToSend.Add(new ChatInfoPacket("The other player has left, the trade has been cancelled", 255, 0, 0));
                    currentTrade = null;
                }
            }
            else
            {
                if (ConnectionManager.Instance.room.clock.Time % 25 == 0)
                {
                    int[] requesterIds = tradeRequests.Keys.ToArray();
                    for (int i = 0; i < requesterIds.Length; i++)
                    {
                        if (tradeRequests[requesterIds[i]] < ConnectionManager.Instance.room.clock.Time)
                        {
                            tradeRequests.Remove(requesterIds[i]);
                        }
                    }                    
                }
            }
        }
        public void SetLevel()
        {
        }
        /// <summary>
        /// Below MAX_LEVEL one award is capped at a quarter of the current level's threshold: at
        /// level 1 that is 50 * 0.25 = 12.5, so 30 xp becomes 12. The packet reports the final
        /// amount, and at most one level is gained per call.
        /// </summary>
        public void AddXp(int newXp)
        {
            if (connection.dbCharacter.level < MAX_LEVEL && newXp > GetXpFromLevel(connection.dbCharacter.level) * 0.25f)
            {
                newXp = (int)(GetXpFromLevel(connection.dbCharacter.level) * 0.25f);
            }
            // If stored xp is below the previous level's threshold the award is raised by the gap
            // first: at level 2 with 40 xp, 10 is added to reach 50.
            if (connection.dbCharacter.xp < GetXpFromLevel(connection.dbCharacter.level - 1))
            {
                newXp += GetXpFromLevel(connection.dbCharacter.level - 1) - connection.dbCharacter.xp;
            }
            connection.dbCharacter.xp += newXp;
            XpPacket xp = new XpPacket(entityId, newXp);
            // Levels up once xp passes the current level's threshold.
            if (connection.dbCharacter.level < MAX_LEVEL && connection.dbCharacter.xp > GetXpFromLevel(connection.dbCharacter.level))
            {
                connection.dbCharacter.level++;
                #region Save stats
                Random r = new Random();
                xp.stats = new int[8];
                for (int i = 0; i < 8; i++)
                {
                    // Each of the eight base stats gains a random entry of gainedStats, nothing
                    // once the base exceeds 80% of its max, clamped to the max: with max 100 a
                    // base of 85 gains nothing, and 75 plus 30 becomes 100. The new bases ride on
                    // the xp packet.
                    int[] statLevels = classData.gainedStats[i];
                    int rand = r.Next(0, statLevels.Length);
                    int res = statLevels[rand];
                    if (((BaseStat)stats[i]).BaseValue > (classData.maxStats[i] * 0.8f))
                    {
                        res = 0;
                    }
                    if (((BaseStat)stats[i]).BaseValue + res > classData.maxStats[i])
                    {
                        ((BaseStat)stats[i]).BaseValue = classData.maxStats[i];
                    }
                    else
                    {
                        ((BaseStat)stats[i]).BaseValue += res;
                    }
                    xp.stats[i] = ((BaseStat)stats[i]).BaseValue;
                }
                #region healthTooHigh
                // If stats[17] exceeds stats[8] by more than 10 it is pulled down to stats[8];
                // stats[18] is checked against stats[9] the same way.
                if (stats[17].Value - stats[8].Value > 10)
                {
                    stats[17].AddModifier(new StatModifier(stats[8].Value - stats[17].Value, StatModifierType.FlatBonus));
                }
                #endregion
                #region arcTooHigh
                if (stats[18].Value - stats[9].Value > 10)
                {
                    stats[18].AddModifier(new StatModifier(stats[9].Value - stats[18].Value, StatModifierType.FlatBonus));
                }
                #endregion
                #endregion
                // Skill points come on even levels: 2 below level 12, 1 from 12 on, within
                // AddSkillPoint's limit of 41.
                if (connection.dbCharacter.level % 2 == 0)
                {
                    if (connection.dbCharacter.level < 12)
                    {
                        AddSkillPoint(2);
                    }
                    else
                    {
                        AddSkillPoint(1);
                    }
                }
            }
            ConnectionManager.Instance.room.AddPacket(xp);
        }
        /// <summary>
        /// Threshold as 50 * level^1.3 + (level - 1)^3, truncated: level 1 gives 50, level 2 about
        /// 123.1 + 1 = 124, level 10 about 997.6 + 729 = 1726; level 0 returns 0.
        /// </summary>
        private int GetXpFromLevel(int level)
        {
            if (level == 0)
            {
                return 0;
            }
            return (int)((50 * Math.Pow(level, 1.3f)) + Math.Pow((level - 1), 3));
        }
    }
}
