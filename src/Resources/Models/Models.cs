using System.Collections.Generic;
using ProtoBuf;

namespace Resources.Models
{
    public class MapData
    {
        public ushort id;
        public int width;
        public int height;
        /// <summary>
        /// Flat, row-major tile ids; 0 is none.
        /// </summary>
        public ushort[] floor;
        public ushort[] wall;
        /// <summary>
        /// Tile indexes players spawn on.
        /// </summary>
        public int[] playerSpawns;
        /// <summary>
        /// Enemy ids by biome; 99 holds the bosses.
        /// </summary>
        public Dictionary<int, ushort[]> enemies;
    }

    public class TileData
    {
        public ushort id;
        public int biome;
        /// <summary>
        /// Width and height of a wall tile's box; null is 1x1.
        /// </summary>
        public float[] size;
    }

    public class Damage
    {
        public int min;
        public int max;
    }

    public class ProjectileData
    {
        public Damage damage;
        public float speed;
        /// <summary>
        /// Milliseconds.
        /// </summary>
        public int lifetime;
        public float spriteOffset;
        public float critChance;
        public float critDamage;
        public bool piercing;
        public bool armorPiercing;
        public bool boomerang;
        public StatusEffectData[] statusEffects = new StatusEffectData[0];
    }

    [ProtoContract]
    public class StatModifierData
    {
        /// <summary>
        /// Slot of StatsEntity.stats.
        /// </summary>
        [ProtoMember(1)]
        public int index;
        [ProtoMember(2)]
        public float value;
        [ProtoMember(3)]
        public StatModifierType type;

        public StatModifierData()
        {
        }

        public StatModifierData(int newIndex, float newValue, StatModifierType newType = StatModifierType.FLAT)
        {
            index = newIndex;
            value = newValue;
            type = newType;
        }

        public StatModifierData(StatsType newIndex, float newValue, StatModifierType newType) : this((int)newIndex, newValue, newType)
        {
        }
    }

    public class StatusEffectData
    {
        public StatusEffectType id;
        public string name;
        public StatModifierData[] statModifiers;
        /// <summary>
        /// Milliseconds, or the end time where LivingEntity keeps it.
        /// </summary>
        public long duration;
        public bool isContinuous;

        public StatusEffectData()
        {
        }

        public StatusEffectData(StatusEffectType newId, string newName, StatModifierData[] newStatModifiers, long newDuration, bool newIsContinuous = false)
        {
            id = newId;
            name = newName;
            statModifiers = newStatModifiers;
            duration = newDuration;
            isContinuous = newIsContinuous;
        }
    }

    public class ItemEvent
    {
        public int id;
        public int[] args;
    }

    public class ItemData
    {
        public ushort id;
        public string name;
        public ItemType type;
        public ItemTier tier;
        public StatModifierData[] statModifiers = new StatModifierData[0];
        public ProjectileData[] projectiles = new ProjectileData[0];
        /// <summary>
        /// Shots a weapon fires at once, and the degrees between them.
        /// </summary>
        public int numShots = 1;
        public float shotSpace;
        public float rateOfFire = 1;
        public ItemEvent[] actives = new ItemEvent[0];
    }

    public class EnemyData
    {
        public ushort id;
        public string name;
        public int health;
        public int defense;
        public int xp;
        public bool boss;
        public ProjectileData[] projectiles = new ProjectileData[0];
    }

    public class ClassData
    {
        public ushort id;
        public string name;
        /// <summary>
        /// What each equipment slot 0-5 takes.
        /// </summary>
        public ItemType[] equipmentTypes;
        /// <summary>
        /// For each base stat, the gains a level up picks from.
        /// </summary>
        public int[][] gainedStats;
        public int[] maxStats;
    }

    public class AbilityData
    {
        public int id;
        public string name;
        public int cooldown;
        public int manaCost;
    }
}
