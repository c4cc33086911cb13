using System.Collections.Generic;
using Newtonsoft.Json;
using ProtoBuf;
using Resources;
using Resources.Models;

namespace Database.Models
{
    public class DbAccount
    {
        public int id;
        public string username;
        public int rank;
        public int[] currency = new int[1];
        public int session;
        public bool banned;
    }

    public class DbCharacter
    {
        public int id;
        public int accountId;
        /// <summary>
        /// The eight base stats.
        /// </summary>
        public int[] stats;
        /// <summary>
        /// 22 slots: 0-5 equipment, 6-21 backpack.
        /// </summary>
        public DbItem[] inventory;
        public ushort classType;
        public ushort skin;
        public int xp;
        public int level = 1;
        public Dictionary<string, int> talentTree = new Dictionary<string, int>();
        public int skillPoints;
        public bool dead;
    }

    public class DbVault
    {
        public const int CHEST_SIZE = 16;

        public int accountId;
        public List<DbItem[]> chests;

        public DbVault()
        {
        }

        /// <summary>
        /// A new vault has one empty chest.
        /// </summary>
        public DbVault(int newAccountId)
        {
            accountId = newAccountId;
            DbItem[] chest = new DbItem[CHEST_SIZE];
            for (int i = 0; i < CHEST_SIZE; i++)
            {
                chest[i] = new DbItem();
            }
            chests = new List<DbItem[]> { chest };
        }
    }

    public class DbSkins
    {
        public int accountId;
        public ushort[] skins;
    }

    /// <summary>
    /// An item as stored and sent; id 0 is an empty slot.
    /// </summary>
    [ProtoContract]
    public class DbItem
    {
        [ProtoMember(1)]
        public ushort id;
        /// <summary>
        /// Stat bonuses rolled for this item, on top of its type's.
        /// </summary>
        [ProtoMember(2)]
        public StatModifierData[] statModifiers = new StatModifierData[0];
        [ProtoMember(3)]
        public ItemTier tier;

        [JsonIgnore]
        public ItemData itemData => ResourceContainer.Instance.items[id];

        public static DbItem Create(ushort id)
        {
            return new DbItem { id = id, tier = ResourceContainer.Instance.items[id].tier };
        }

        public bool IsEmpty()
        {
            return id == 0;
        }
    }
}
