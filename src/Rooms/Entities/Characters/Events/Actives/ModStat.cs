/*
 * Active event with id 0 that raises a character stat by input[1]. Stat indices below 8 change a
 * base value capped by the class maximum, and higher indices gain an uncapped flat modifier.
 */
using Worker.Rooms.Entities.Characters.Stats;
using Resources.Models;
using Worker.Packets.Server;

namespace Worker.Rooms.Entities.Characters.Events.Actives {
    /// <summary>
    /// Активная изменяемая характеристика
    /// </summary>
    public class ModStat : Active {
        public ModStat() : base(0) {

        }
        public override bool Activate(Characters.Character master, int[] input, int index) {
            if(input[0] < 8) {
                BaseStat stat = (BaseStat)master.stats[input[0]];
                // Example: with base 48 and cap 50, adding 2 reaches 50 and calls
                // AddSkillPoint(2), while adding 3 gives 51 and is rejected with a chat notice and
                // false.
                if((stat.BaseValue + input[1]) <= master.classData.maxStats[input[0]]) {
                    stat.BaseValue += input[1];
                    if(stat.BaseValue == master.classData.maxStats[input[0]]) {
                        master.AddSkillPoint(2);
                    }
                } else {
                    ChatInfoPacket info = new ChatInfoPacket("Your stat is already maxed!", 255, 255, 0);
                    master.personalPacketsToSend.Add(info);
                    return false;
                }
            } else {
                StatModifier newMod = new StatModifier(input[1], StatModifierType.Flat);
                master.stats[input[0]].AddModifier(newMod);
            }

            return true;
        }
    }
}
