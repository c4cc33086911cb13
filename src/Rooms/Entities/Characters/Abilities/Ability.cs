using System.Collections.Generic;

using Humper.Base;
using Humper.Responses;

using Worker.Rooms.Entities.Characters.Stats;

using Resources.Models;
using Resources;
using Worker.Rooms.Entities.Characters;
using Worker.Packets.Client;

namespace Worker.Rooms.Entities.Characters.Abilities {
    /// <summary>
    /// Конкретный класс абилки, который описывает ее применение
    /// </summary>
    public abstract class Ability {
        /// <summary>
        /// Хозяин абилки
        /// </summary>
        protected readonly Character owner;

        /// <summary>
        /// Данные об абилке
        /// </summary>
        public readonly AbilityData abilityData;

        /// <summary>
        /// Используемые модификации ability
        /// </summary>
        public List<int> augments;

        /// <summary>
        /// Время окончания отката
        /// </summary>
        public long endTime;

        /// <summary>
        /// Загружаем модификацию
        /// </summary>
        public abstract void LoadAugment(int id, int rank);
        /// <summary>
        /// Метод, вызываемый для обработки сигнала от клиента
        /// </summary>
        public abstract void Use(Vector2 moveInput, Vector2 mouseInput, long clientTime);
        /// <summary>
        /// Subclasses release whatever they hold when the ability is removed.
        /// </summary>
        public abstract void Dispose();

        /// <summary>
        /// Looks up the ability's data by id when the ability is created, so the id must already
        /// exist in the resource container.
        /// </summary>
        public Ability(Character newOwner, int id) {
            owner = newOwner;
            abilityData = ResourceContainer.Instance.abilities[id];
            augments = new List<int>();
        }

        /// <summary>
        /// Сброс способности
        /// </summary>
        public virtual void Reset() {
            // Starts the cooldown from the owner's last client time and charges the mana cost as a
            // negative flat modifier on stat 18.
            endTime = owner.lastClientTime + GetCooldown();
            owner.stats[18].AddModifier(new StatModifier(-GetManaCost(), StatModifierType.Flat));
        }

        /// <summary>
        /// Получить перезарядку способности
        /// </summary>
        public virtual int GetCooldown() {
            // Stat 16 reduces the cooldown as a percentage, truncated to int. Example: cooldown
            // 1000 and stat 16 at 20 give 1000 - 200 = 800. At 100 or more the result is zero or
            // negative.
            return (int)(abilityData.cooldown - (abilityData.cooldown * (owner.stats[16].Value / 100f)));
        }

        /// <summary>
        /// Получить стоимость маны способности
        /// </summary>
        public virtual int GetManaCost() {
            return abilityData.manaCost;
        }

        /// <summary>
        /// Может ли игрок использовать абилку (хватает ли маны и прошел ли кулдаун)
        /// </summary>
        public virtual bool CanUse() {
            // Status effects are ticked first so that expired modifiers don't count toward the
            // check.
            owner.TickStatusEffects();
            // Available mana is stat 18, plus 15% of stat 7, plus 1. Example: 20 + 40 * 0.15 + 1 =
            // 27. The cooldown must have strictly passed.
            float bonusMana = owner.stats[18].Value + (owner.stats[7].Value * 0.15f) + 1f;
            return bonusMana >= GetManaCost() && owner.lastClientTime > endTime;
        }
    }
}
