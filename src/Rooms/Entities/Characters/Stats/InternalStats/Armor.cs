/*
 * Plain modifier-driven stat starting from a base value of zero.
 */
namespace Worker.Rooms.Entities.Characters.Stats.InternalStats
{
    public class Armor : BaseStat
    {
        public Armor() : base(0) { }
    }
}
