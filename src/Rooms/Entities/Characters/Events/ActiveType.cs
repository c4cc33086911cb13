/*
 * Kinds of active event; ModStat is the only member, value 0.
 */
namespace Worker.Rooms.Entities.Characters.Events
{
    public enum ActiveType
    {
        ModStat
    }
}
