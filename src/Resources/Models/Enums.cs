/*
 * Enum values shared by item, stat and status effect data and by the records that are saved and
 * sent. Most of these enums add extra names equal to an earlier member, so data that spells a
 * value in different ways reads to the same number, and a value cannot be turned back into one
 * particular alias. Members without an explicit value count on from the member before them, so
 * inserting a member shifts every later value.
 */
namespace Resources.Models
{
    /// <summary>
    /// Order matters: modifiers are applied flat, then summed percents, then multipliers. Set and
    /// Override carry -1 to zero a stat (multiplying by 1 + -1).
    /// </summary>
    public enum StatModifierType
    {
        FLAT = 0,
        /// <summary>
        /// Aliases add no new value: only three values exist, 0 to 2, whichever name the data uses.
        /// </summary>
        Flat = FLAT,
        FlatBonus = FLAT,
        Add = FLAT,
        Additive = FLAT,
        ADDITIVE = 1,
        Percent = ADDITIVE,
        Percentage = ADDITIVE,
        PERCENTAGE = ADDITIVE,
        PercentAdditive = ADDITIVE,
        PERCENT_ADD = ADDITIVE,
        MULTIPLICATIVE = 2,
        Multiplicative = MULTIPLICATIVE,
        Multiply = MULTIPLICATIVE,
        Multi = MULTIPLICATIVE,
        PERCENT_MULT = MULTIPLICATIVE,
        Set = MULTIPLICATIVE,
        Override = MULTIPLICATIVE
    }

    public enum StatusEffectType
    {
        /// <summary>
        /// Invincible is 0, and each new name counts on from the member before it, aliases
        /// included. BURNED follows INVINCIBLE = 0 and so is 1, then Frozen is 2, Slowed 3, Stunned
        /// 4, Bleeding 5 and ARMOR_BROKEN 6, up to Weakened at 26.
        /// </summary>
        Invincible,
        INVINCIBLE = Invincible,
        BURNED,
        Burned = BURNED,
        Frozen,
        FROZEN = Frozen,
        FREEZE = Frozen,
        Slowed,
        SLOW = Slowed,
        SLOWED = Slowed,
        Slowing = Slowed,
        Stunned,
        Stunning = Stunned,
        Bleeding,
        DamageOverTime = Bleeding,
        ARMOR_BROKEN,
        ATTACK_SPEED_BUFF,
        Armored,
        Berserk,
        Buff,
        CAST_SPEED_BUFF,
        DAZED,
        Debuff,
        Empowered,
        Enraged,
        Evasive,
        Exposed,
        Healing,
        Marked,
        OnHoldPosition,
        Poisoned,
        STEALTH,
        Shielded,
        Siphoned,
        Speedy,
        Weakened
    }

    public enum ItemType
    {
        NONE,
        BOW,
        STAFF,
        SWORD,
        ARMOR,
        HELMET,
        RING,
        QUIVER,
        TOME,
        SHIELD,
        USE,
        ESSENCE
    }

    public enum ItemTier
    {
        /// <summary>
        /// TIER_0 to TIER_5 are 0 to 5, UNTIERED is 6 and DEFAULT_DROP is 7. DbItem keeps its tier
        /// as this number in protobuf and in the JSON the database writes, so reordering these
        /// members changes what saved items mean.
        /// </summary>
        TIER_0,
        TIER_1,
        TIER_2,
        TIER_3,
        TIER_4,
        TIER_5,
        UNTIERED,
        DEFAULT_DROP
    }

    /// <summary>
    /// Slots of StatsEntity.stats: 0-7 are base stats, 8-16 derived from them, 17 and 18 the
    /// current health and mana.
    /// </summary>
    public enum StatId
    {
        /// <summary>
        /// Slots 0, 1, 8, 9, 12, 14 and 15 have no name here, and many names share a slot. Slow and
        /// MovementSpeed both mean speed slot 4, and Defense and SpellDamageReduction both mean
        /// armor slot 10.
        /// </summary>
        Attack = 2,
        Damage = Attack,
        Strength = Attack,
        Intelligence = Attack,
        Magic = Attack,
        Agility = 3,
        Speed = 4,
        MovementSpeed = Speed,
        Slow = Speed,
        Dexterity = 5,
        AttackSpeed = Dexterity,
        HealthRegen = 6,
        ManaRegen = 7,
        Armor = 10,
        Defense = Armor,
        Resilience = Armor,
        SpellDamageReduction = Armor,
        BlockChance = 11,
        Dodge = 13,
        CooldownReduction = 16,
        Health = 17,
        MP = 18,
        Mana = MP
    }

    public enum ModifierTypes
    {
        /// <summary>
        /// ModifierTypes and StatsType take their values from StatId, so casting either one to int
        /// or StatId gives the same stats slot. For example, DmgTaken is 10, the armor slot, and
        /// StatsType.HP is 17, current health.
        /// </summary>
        Attack = StatId.Attack,
        Agility = StatId.Agility,
        Movement = StatId.Speed,
        DmgTaken = StatId.Armor,
        Dodge = StatId.Dodge,
        CooldownReduction = StatId.CooldownReduction,
        Health = StatId.Health
    }

    public enum StatsType
    {
        Speed = StatId.Speed,
        Dexterity = StatId.Dexterity,
        Defense = StatId.Armor,
        HP = StatId.Health
    }
}
