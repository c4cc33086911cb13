/*
 * Command names, valued by position: Give is 0, Ban is 3.
 */
namespace Worker.Rooms.Entities.Characters
{
    public enum Commands
    {
        Give,
        Spawn,
        Stats,
        Ban
    }
}
