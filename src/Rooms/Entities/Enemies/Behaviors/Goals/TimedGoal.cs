/*
 * Goal that moves on to nextGoal after a fixed number of clock ticks: Init sets a deadline, and
 * Condition returns nextGoal once the room clock passes it, else -1.
 */
namespace Worker.Rooms.Entities.Enemies.Behaviors.Goals
{
    public class TimedGoal : EnemyGoal
    {
        private long transitionTime;

        private int nextGoal;

        private int numTicks;

        public TimedGoal(int newNumTicks, int newNextGoal, Enemy newOwner) : base(newOwner)
        {
            numTicks = newNumTicks;
            nextGoal = newNextGoal;
        }

        public override int Condition()
        {
            if (ConnectionManager.Instance.room.clock.Time > transitionTime)
            {
                return nextGoal;
            }

            return -1;
        }

        public override void Init()
        {
            // The deadline is numTicks times the clock's per-tick milliseconds from now; until
            // Init runs, transitionTime is 0.
            transitionTime = ConnectionManager.Instance.room.clock.Time + numTicks * ConnectionManager.Instance.room.clock.DeltaTimeMili;
        }
    }
}
