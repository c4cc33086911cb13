/*
 * Defines the protobuf-net contracts for messages the room server sends about world events:
 * movement, shots, hits, loot, spawns, stats, status effects, chat info and trading.
 * RoomServerPacket is the base, and each ProtoInclude number tells protobuf-net which subclass a
 * serialised instance is. Because of this, a list typed as the base, like
 * ServerMessagePacket.packets, keeps every concrete type across the wire. Every subclass
 * constructor shown here sets tag to the value matching its own class, so receivers can switch on
 * tag the way PacketFactory does for incoming packets. The classes only hold data, built from game
 * objects or plain arguments.
 */
using Database.Models;
using Humper.Base;
using ProtoBuf;
using Resources.Models;
using System.Collections.Generic;
using Worker.Rooms.Entities.Characters;
using Worker.Rooms.Entities.Characters.Stats;
using Worker.Rooms.Entities.Loots;

namespace Worker.Packets.Server
{
    // These include numbers are the wire identity of each subclass. Renumbering or reusing one
    // makes peers built from different copies decode a packet as the wrong type, so new packets
    // need fresh numbers.
    [ProtoContract]
    [ProtoInclude(1000, typeof(MovePacket))]
    [ProtoInclude(1001, typeof(EnemyShootPacket))]
    [ProtoInclude(1002, typeof(AbilityPacket))]
    [ProtoInclude(1003, typeof(LootDropPacket))]
    [ProtoInclude(1004, typeof(DestroyPacket))]
    [ProtoInclude(1005, typeof(SpawnEnemyPacket))]
    [ProtoInclude(1006, typeof(HitPacket))]
    [ProtoInclude(1007, typeof(XpPacket))]
    [ProtoInclude(1008, typeof(CharacterRegenPacket))]
    [ProtoInclude(1009, typeof(HealHealthPacket))]
    [ProtoInclude(1010, typeof(InventoryPacket))]
    [ProtoInclude(1011, typeof(SpawnPortalPacket))]
    [ProtoInclude(1012, typeof(SpawnAllyPacket))]
    [ProtoInclude(1013, typeof(StatusEffectPacket))]
    [ProtoInclude(1014, typeof(AnimationPacket))]
    [ProtoInclude(1015, typeof(ChatInfoPacket))]
    [ProtoInclude(1016, typeof(TradeStartPacket))]
    [ProtoInclude(1017, typeof(TradeReadyPacket))]
    [ProtoInclude(1018, typeof(TradeUpdatePacket))]
    [ProtoInclude(1019, typeof(TradeCancelPacket))]
    [ProtoInclude(1020, typeof(TradeAcceptPacket))]
    [ProtoInclude(1021, typeof(TradeFinishPacket))]
    [ProtoInclude(1022, typeof(DeathPacket))]
    [ProtoInclude(1023, typeof(TeleportPacket))]
    [ProtoInclude(1024, typeof(NodeInfoPacket))]
    [ProtoInclude(1025, typeof(VaultInfoPacket))]
    [ProtoInclude(1026, typeof(CurrencyPacket))]
    [ProtoInclude(1027, typeof(AllyInfoPacket))]
    [ProtoInclude(1028, typeof(AllyTalentPacket))]
    [ProtoInclude(1029, typeof(StatsPacket))]
    [ProtoInclude(1030, typeof(SkillPointsPacket))]
    public class RoomServerPacket
    {
        // Member 1 here does not collide with member 1 in the subclasses, because protobuf-net
        // writes subclass members in a nested message under the include number.
        [ProtoMember(1)]
        public WorldServerPacketTag tag;
    }

    /// <summary>
    /// Reports one entity's position with a time value; the constructor stores all three arguments
    /// unchanged and sets the Move tag.
    /// </summary>
    [ProtoContract]
    public class MovePacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int entityId;
        [ProtoMember(2)]
        public Vector2 position;
        [ProtoMember(3)]
        public long localTime;

        public MovePacket(int newEntityId, Vector2 newPosition, long newLocalTime)
        {
            this.entityId = newEntityId;
            this.position = newPosition;
            this.localTime = newLocalTime;
            this.tag = WorldServerPacketTag.Move;
        }
    }

    [ProtoContract]
    public class EnemyShootPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int shooterId;
        [ProtoMember(2)]
        public float radian;
        [ProtoMember(3)]
        public Vector2 startPos;
        [ProtoMember(4)]
        public long startTime;
        [ProtoMember(5)]
        public int index;
        [ProtoMember(6)]
        public int[] ids;
        [ProtoMember(7)]
        public float space;

        /// <summary>
        /// The parameter order differs from the member numbering: newStartTime comes before
        /// newStartPos. Callers must follow the constructor, not the field list.
        /// </summary>
        public EnemyShootPacket(int newShooterId, float newRadian, long newStartTime, Vector2 newStartPos, int newIndex, int[] newIds, float newSpace)
        {
            this.shooterId = newShooterId;
            this.radian = newRadian;
            this.startTime = newStartTime;
            this.startPos = newStartPos;
            this.index = newIndex;
            // The ids array is stored as passed; nothing here checks its length against index or
            // any other field.
            this.ids = newIds;
            this.space = newSpace;
            this.tag = WorldServerPacketTag.EnemyShoot;
        }
    }

    [ProtoContract]
    public class AbilityPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int entityId;
        [ProtoMember(2)]
        public int index;
        [ProtoMember(3)]
        public Vector2 moveInput;
        [ProtoMember(4)]
        public Vector2 mouseInput;

        /// <summary>
        /// Carries the move and mouse vectors as given, the same pair of inputs an ability's Use
        /// method receives, together with the ability index.
        /// </summary>
        public AbilityPacket(int newEntityId, int newIndex, Vector2 newMoveInput, Vector2 newMouseInput)
        {
            this.entityId = newEntityId;
            this.index = newIndex;
            this.moveInput = newMoveInput;
            this.mouseInput = newMouseInput;
            this.tag = WorldServerPacketTag.Ability;
        }
    }

    [ProtoContract]
    public class LootDropPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public DbItem[] items;
        [ProtoMember(2)]
        public ItemTier lootTier;
        [ProtoMember(3)]
        public Vector2 position;
        [ProtoMember(4)]
        public int entityId;
        [ProtoMember(5)]
        public long startTime;

        /// <summary>
        /// Reads the bag's items, tier, position, entity id and start time once, when the packet is
        /// built. Later changes to those scalar fields of the bag do not show up in the packet.
        /// </summary>
        public LootDropPacket(LootBag newBag)
        {
            this.items = newBag.storage.items;
            this.lootTier = newBag.lootTier;
            this.position = newBag.position;
            this.entityId = newBag.entityId;
            this.startTime = newBag.startTime;
            this.tag = WorldServerPacketTag.LootDrop;
        }
    }

    [ProtoContract]
    public class DestroyPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int entityId;

        public DestroyPacket(int newEntityId)
        {
            this.entityId = newEntityId;
            this.tag = WorldServerPacketTag.Destroy;
        }
    }

    [ProtoContract]
    public class SpawnEnemyPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int currentHealth;
        [ProtoMember(2)]
        public int maxHealth;
        [ProtoMember(3)]
        public Vector2 position;
        [ProtoMember(4)]
        public ushort enemyId;
        [ProtoMember(5)]
        public int entityId;

        public SpawnEnemyPacket(Worker.Rooms.Entities.Enemies.Enemy enemy)
        {
            // Health values are read as Value from stat indices 17 and 8 of the enemy at the
            // moment the packet is built.
            this.currentHealth = enemy.stats[17].Value;
            this.maxHealth = enemy.stats[8].Value;
            this.position = enemy.Position;
            this.enemyId = enemy.enemyId;
            this.entityId = enemy.entityId;
            this.tag = WorldServerPacketTag.SpawnEnemy;
        }
    }

    [ProtoContract]
    public class HitPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int entityId;
        [ProtoMember(2)]
        public int projectileId;
        [ProtoMember(3)]
        public int shooterId;

        /// <summary>
        /// Names the hit entity, the projectile and its shooter by id, so a receiver can tell which
        /// of a shooter's projectiles landed.
        /// </summary>
        public HitPacket(int newEntityId, int newProjectileId, int newShooterId)
        {
            this.entityId = newEntityId;
            this.projectileId = newProjectileId;
            this.shooterId = newShooterId;
            this.tag = WorldServerPacketTag.Hit;
        }
    }

    [ProtoContract]
    public class XpPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int entityId;
        [ProtoMember(2)]
        public int xp;
        [ProtoMember(3)]
        public int[] stats;

        /// <summary>
        /// The constructor leaves stats null; protobuf-net omits a null member, so it is sent only
        /// if it is filled in before sending.
        /// </summary>
        public XpPacket(int newEntityId, int newXp)
        {
            this.entityId = newEntityId;
            this.xp = newXp;
            this.tag = WorldServerPacketTag.Xp;
        }
    }

    [ProtoContract]
    public class CharacterRegenPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int entityId;
        [ProtoMember(2)]
        public int currentHealth;
        [ProtoMember(3)]
        public int currentMana;
        [ProtoMember(4)]
        public int maxHealth;

        /// <summary>
        /// Sends current health, current mana and max health together; there is no max mana member.
        /// </summary>
        public CharacterRegenPacket(int newEntityId, int newHp, int newMp, int newMaxHp)
        {
            this.entityId = newEntityId;
            this.currentHealth = newHp;
            this.currentMana = newMp;
            this.maxHealth = newMaxHp;
            this.tag = WorldServerPacketTag.CharacterRegen;
        }
    }

    [ProtoContract]
    public class HealHealthPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int entityId;
        [ProtoMember(2)]
        public int hpToHeal;

        /// <summary>
        /// Holds a single hpToHeal amount for one entity, unlike CharacterRegenPacket, which
        /// carries current and max values.
        /// </summary>
        public HealHealthPacket(int newEntityId, int newHpToHeal)
        {
            this.entityId = newEntityId;
            this.hpToHeal = newHpToHeal;
            this.tag = WorldServerPacketTag.HealHealth;
        }
    }

    [ProtoContract]
    public class InventoryPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int entityId;
        [ProtoMember(2)]
        public int slot;
        [ProtoMember(3)]
        public DbItem item;

        /// <summary>
        /// Describes one slot and its item, unlike TradeFinishPacket, which carries a whole
        /// inventory array.
        /// </summary>
        public InventoryPacket(int newEntityId, int newSlot, DbItem newItem)
        {
            this.entityId = newEntityId;
            this.slot = newSlot;
            this.item = newItem;
            this.tag = WorldServerPacketTag.Inventory;
        }
    }

    [ProtoContract]
    public class SpawnPortalPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public string worldId;

        /// <summary>
        /// Only the world id is sent; the packet has no position or entity id.
        /// </summary>
        public SpawnPortalPacket(string newWorldId)
        {
            this.worldId = newWorldId;
            this.tag = WorldServerPacketTag.SpawnPortal;
        }
    }

    [ProtoContract]
    public class SpawnAllyPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int currentHealth;
        [ProtoMember(2)]
        public int[] stats;
        [ProtoMember(3)]
        public Vector2 position;
        [ProtoMember(4)]
        public ushort classId;
        [ProtoMember(5)]
        public ushort skin;
        [ProtoMember(6)]
        public DbItem[] inventory;
        [ProtoMember(7)]
        public int entityId;
        [ProtoMember(8)]
        public string username;
        [ProtoMember(9)]
        public Dictionary<string, int> talents;
        [ProtoMember(10)]
        public int projectileIndex;

        public SpawnAllyPacket(Character c)
        {
            // currentHealth uses Value at stat index 17, while the stats array below uses
            // BaseValue, so the two kinds of value differ in how they are read.
            this.currentHealth = c.stats[17].Value;
            // The array is fixed at eight entries, so c.stats must have at least indices 0 to 7.
            this.stats = new int[8];
            for (int i = 0; i < 8; i++)
            {
                // The cast throws InvalidCastException if any of the first eight stats is not a
                // BaseStat.
                this.stats[i] = ((BaseStat)c.stats[i]).BaseValue;
            }
            this.position = c.Position;
            // classId, skin and talents come from the stored database character, while position,
            // inventory and projectileIndex come from the live Character.
            this.classId = c.connection.dbCharacter.classType;
            this.skin = c.connection.dbCharacter.skin;
            this.inventory = c.inventory.items;
            this.entityId = c.entityId;
            this.username = c.connection.dbAccount.username;
            this.talents = c.connection.dbCharacter.talentTree;
            this.projectileIndex = c.projId;
            this.tag = WorldServerPacketTag.SpawnAlly;
        }
    }

    [ProtoContract]
    public class StatusEffectPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int entityId;
        [ProtoMember(2)]
        public StatusEffectType id;
        [ProtoMember(3)]
        public string name;
        [ProtoMember(4)]
        public StatModifierData[] statModifiers;
        [ProtoMember(5)]
        public bool isContinuous;
        [ProtoMember(6)]
        public long endTime;

        /// <summary>
        /// Has the same type, name and modifier list as the StatusEffectData built in ShardsOfIce,
        /// but sends an endTime value where that data has a duration.
        /// </summary>
        public StatusEffectPacket(int newEntityId, StatusEffectType newId, string newName, StatModifierData[] newModifiers, bool newIsContinuous, long newEndTime)
        {
            this.entityId = newEntityId;
            this.id = newId;
            this.name = newName;
            this.statModifiers = newModifiers;
            this.isContinuous = newIsContinuous;
            this.endTime = newEndTime;
            this.tag = WorldServerPacketTag.StatusEffect;
        }
    }

    [ProtoContract]
    public class AnimationPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int entityId;
        [ProtoMember(2)]
        public string animationId;

        public AnimationPacket(int newEntityId, string newAnimationId)
        {
            this.entityId = newEntityId;
            this.animationId = newAnimationId;
            this.tag = WorldServerPacketTag.Animation;
        }
    }

    [ProtoContract]
    public class ChatInfoPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public string message;
        [ProtoMember(2)]
        public byte r;
        [ProtoMember(3)]
        public byte g;
        [ProtoMember(4)]
        public byte b;

        /// <summary>
        /// Sends server text with three byte components r, g and b, each 0 to 255. Unlike
        /// ChatMessagePacket it has no sender entity id.
        /// </summary>
        public ChatInfoPacket(string newMessage, byte newR, byte newG, byte newB)
        {
            this.message = newMessage;
            this.r = newR;
            this.g = newG;
            this.b = newB;
            this.tag = WorldServerPacketTag.ChatInfo;
        }
    }

    [ProtoContract]
    public class TradeStartPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int otherId;
        [ProtoMember(2)]
        public long tradeTimer;

        /// <summary>
        /// Stores otherId and tradeTimer exactly as the caller supplies them.
        /// </summary>
        public TradeStartPacket(int newOtherId, long newTimer)
        {
            this.otherId = newOtherId;
            this.tradeTimer = newTimer;
            this.tag = WorldServerPacketTag.TradeStart;
        }
    }

    /// <summary>
    /// This packet, TradeCancelPacket and TradeAcceptPacket have no members of their own; the
    /// include number and tag alone identify them.
    /// </summary>
    [ProtoContract]
    public class TradeReadyPacket : RoomServerPacket
    {
        public TradeReadyPacket()
        {
            this.tag = WorldServerPacketTag.TradeReady;
        }
    }

    [ProtoContract]
    public class TradeUpdatePacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int index;


        /// <summary>
        /// Carries only an index, so the receiver must apply it to state it already holds.
        /// </summary>
        public TradeUpdatePacket(int newIndex)
        {
            this.index = newIndex;
            this.tag = WorldServerPacketTag.TradeUpdate;
        }
    }

    [ProtoContract]
    public class TradeCancelPacket : RoomServerPacket
    {
        public TradeCancelPacket()
        {
            this.tag = WorldServerPacketTag.TradeCancel;
        }
    }

    [ProtoContract]
    public class TradeAcceptPacket : RoomServerPacket
    {
        public TradeAcceptPacket()
        {
            this.tag = WorldServerPacketTag.TradeAccept;
        }
    }

    [ProtoContract]
    public class TradeFinishPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public DbItem[] inventory;

        /// <summary>
        /// Sends a complete inventory array at the end of a trade, rather than one slot as
        /// InventoryPacket does.
        /// </summary>
        public TradeFinishPacket(DbItem[] newInv)
        {
            this.inventory = newInv;
            this.tag = WorldServerPacketTag.TradeFinish;
        }
    }

    [ProtoContract]
    public class DeathPacket : RoomServerPacket
    {
        [ProtoMember(1)]
        public int reward;

        /// <summary>
        /// Holds a single reward value and no entity id.
        /// </summary>
        public DeathPacket(int newReward)
        {
            this.reward = newReward;
            this.tag = WorldServerPacketTag.Death;
        }
    }
}
