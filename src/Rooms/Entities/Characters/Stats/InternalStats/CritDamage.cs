/*
 * Base value is fixed at 185 whatever is assigned; only modifiers change the result.
 */
namespace Worker.Rooms.Entities.Characters.Stats.InternalStats
{
    public class CritDamage : BaseStat
    {
        public override int BaseValue
        {
            get
            {
                return 185;
            }
            set
            {

            }
        }

        public CritDamage() : base(185) { }
    }
}
