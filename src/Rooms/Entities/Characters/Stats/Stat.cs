/*
 * Abstract stat with a cached integer value, a read-only Value and modifier intake.
 */
namespace Worker.Rooms.Entities.Characters.Stats
{
    public abstract class Stat
    {
        protected int _value;
        public abstract int Value { get; }
        public Stat() { }

        public abstract void AddModifier(StatModifier mod);
    }
}
