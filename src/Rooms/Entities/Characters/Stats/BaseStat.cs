using Resources.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Worker.Rooms.Entities.Characters.Stats
{
    /// <summary>
    /// Stat computed from a base value and a sorted list of modifiers, cached until modifiers or
    /// the base change.
    /// </summary>
    public class BaseStat : Stat
    {
        public readonly System.Collections.ObjectModel.ReadOnlyCollection<StatModifier> StatModifiers;
        protected readonly List<StatModifier> statModifiers;

        //Variables for when the value is in need of updating
        protected bool isDirty;
        protected int lastBaseValue;

        //Variables for managing the base value flow

        /// <summary>
        /// Base Value of stat, intended to be overriden through simple error checking
        /// </summary>
        public virtual int BaseValue { get; set; }

        /// <summary>
        /// returns the value of this stat, calculations are performed when isDirty is true or lastBaseValue != baseValue
        /// </summary>
        public override int Value
        {
            get
            {
                // Comparing against lastBaseValue lets derived base values, which change without
                // any setter call, still trigger recalculation.
                if (isDirty || lastBaseValue != BaseValue)
                {
                    lastBaseValue = BaseValue;
                    _value = CalculateFinalValue();
                    isDirty = false;
                }
                return _value;
            }
        }

        /// <summary>
        /// Default constructor with the base value needed, sets baseValue to newBaseValue, lastBaseValue to int.MinValue and declares this dirty
        /// </summary>
        public BaseStat(int newBaseValue) 
        {
            statModifiers = new List<StatModifier>();
            StatModifiers = statModifiers.AsReadOnly();
            BaseValue = newBaseValue;
            // int.MinValue guarantees the first read recalculates even apart from isDirty.
            lastBaseValue = int.MinValue;
            isDirty = true;
        }

        /// <summary>
        /// Adds a stat mod to the stat, declares the stat as dirty and sorts the stat mods
        /// </summary>
        public override void AddModifier(StatModifier mod)
        {
            isDirty = true;
            statModifiers.Add(mod);
            // Sorting groups modifiers by type (FLAT, ADDITIVE, MULTIPLICATIVE by enum order),
            // which CalculateFinalValue relies on to batch additive percentages.
            statModifiers.Sort(StatModifier.Compare);
        }

        /// <summary>
        /// Removes a stat mod from the stat and declares the stat as dirty if it was present
        /// </summary>
        public bool RemoveModifier(StatModifier mod)
        {

            if (statModifiers.Remove(mod))
            {
                isDirty = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Flat bonuses first, then a contiguous run of additive percents summed once, then each
        /// multiplier. E.g. base 100, +10 flat, +0.1 and +0.2 additive, ×0.5 multiplicative: 110 ×
        /// 1.3 × 1.5 = 214.5, returned as 214.
        /// </summary>
        protected int CalculateFinalValue()
        {
            float finalValue = BaseValue;
            float sumPercentAdd = 0;

            for (int i = 0; i < statModifiers.Count; i++)
            {
                StatModifier mod = statModifiers[i];

                switch (mod.type)
                {
                    case StatModifierType.FLAT:
                        finalValue += mod.value;
                        break;
                    case StatModifierType.ADDITIVE:
                        sumPercentAdd += mod.value;

                        // Applies the accumulated sum when the additive run ends, so additives
                        // stack with each other rather than compounding.
                        if (i + 1 >= statModifiers.Count || statModifiers[i + 1].type != StatModifierType.ADDITIVE)
                        {
                            finalValue *= 1 + sumPercentAdd;
                            sumPercentAdd = 0;
                        }
                        break;
                    case StatModifierType.MULTIPLICATIVE:
                        finalValue *= 1 + mod.value;
                        break;
                }
            }

            // Truncates toward zero and never returns a negative value.
            return (int)Math.Max(0, finalValue);
        }

        public bool RemoveSource(object source)
        {
            bool didRemove = false;

            // Walks backwards so RemoveAt does not skip the next entry; source matching is by
            // reference.
            for (int i = statModifiers.Count - 1; i >= 0; i--)
            {
                if (statModifiers[i].source == source)
                {
                    isDirty = true;
                    didRemove = true;
                    statModifiers.RemoveAt(i);
                }
            }

            return didRemove;
        }

    }
}
