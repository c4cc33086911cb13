 /*
  * Gives the owner a timed Armored status when used: a 35% percent Defense modifier that ends 4000
  * after the client time of the use. No augment changes it, and there is nothing to release.
  */
 using Humper.Responses;
using Resources.Models;

namespace Worker.Rooms.Entities.Characters.Abilities
{
    public class Armored : Ability
    {
        public static int ID = 15;

        public Armored(Character newOwner) : base(newOwner, Armored.ID) {}
        public override void Use(Humper.Base.Vector2 moveInput, Humper.Base.Vector2 mouseInput, long clientTime)
        {
            var defense = new StatModifierData(StatsType.Defense, .35f, StatModifierType.Percent);
            this.owner.AddStatusEffect(StatusEffectType.Armored, "Armored", new StatModifierData[] { defense }, false, clientTime + 4000
                );
        }

        public override void LoadAugment(int id, int rank) { }

        public override void Dispose() { }
    }
}
