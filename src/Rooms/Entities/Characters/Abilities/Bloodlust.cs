 /*
  * Applies paired self-effects when used: a 20% Defense penalty (Exposed) and a 50% HP percent
  * modifier (Healing). The loaded augments and a ratio between two stats choose how long these
  * last and whether a Berserk Dexterity boost is added. LoadAugment only records augment ids,
  * which Use then checks.
  */
 using Humper.Responses;
using System;
using System.Linq;
using Resources.Models;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class Bloodlust : Ability
    {
        public static int ID = 23;

        public Bloodlust(Character newOwner) : base(newOwner, Bloodlust.ID) { }
        public override void Use(Humper.Base.Vector2 moveInput, Humper.Base.Vector2 mouseInput, long clientTime)
        {
            // Augment 0 wins when both are loaded and its threshold holds. Stat 16 must be under
            // 30% of stat 8, for example 29 against 100. Both effects then last 6000 instead of
            // 4000.
            if (this.augments.Contains(0) && this.owner.stats[16].Value < this.owner.stats[8].Value * .3f)
            {
                var exposed = new StatModifierData(StatsType.Defense, -0.2f, StatModifierType.Percent);
                var healing = new StatModifierData(StatsType.HP, .5f, StatModifierType.Percent);
                this.owner.AddStatusEffect(StatusEffectType.Exposed, "Exposed", new StatModifierData[] { exposed }, false, clientTime + 6000);
                this.owner.AddStatusEffect(StatusEffectType.Healing, "Healing", new StatModifierData[] { healing }, false, clientTime + 6000);
            }
            else if(this.augments.Contains(1) && this.owner.stats[16].Value < this.owner.stats[8].Value * .4f)
            {
                var exposed = new StatModifierData(StatsType.Defense, -0.2f, StatModifierType.Percent);
                var healing = new StatModifierData(StatsType.HP, .5f, StatModifierType.Percent);
                var rage = new StatModifierData(StatsType.Dexterity, .5f, StatModifierType.Percent);
                this.owner.AddStatusEffect(StatusEffectType.Exposed, "Exposed", new StatModifierData[] { exposed }, false, clientTime + 4000);
                this.owner.AddStatusEffect(StatusEffectType.Healing, "Healing", new StatModifierData[] { healing }, false, clientTime + 4000);
                this.owner.AddStatusEffect(StatusEffectType.Berserk, "Berserk", new StatModifierData[] { rage }, false, clientTime + 3000);
            }
            else
            {
                // Any other case gives the plain 4000 pair, including a loaded augment whose
                // threshold is not met.
                var exposed = new StatModifierData(StatsType.Defense, -0.2f, StatModifierType.Percent);
                var healing = new StatModifierData(StatsType.HP, 0.5f, StatModifierType.Percent);
                this.owner.AddStatusEffect(StatusEffectType.Exposed, "Exposed", new StatModifierData[] { exposed }, false, clientTime + 4000);
                this.owner.AddStatusEffect(StatusEffectType.Healing, "Healing", new StatModifierData[] { healing }, false, clientTime + 4000);
            }
        }

        public override void LoadAugment(int id, int rank) {
            this.augments.Add(id);
        }

        public override void Dispose() { }
    }
}
