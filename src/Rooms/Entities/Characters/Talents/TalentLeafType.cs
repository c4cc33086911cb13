/*
 * Kinds of talent tree leaf, valued by position starting at 0.
 */
namespace Worker.Rooms.Entities.Characters.Talents
{
    public enum TalentLeafType
    {
        Ability,
        Augment,
        Innate,
        Modifier,
    }
}
