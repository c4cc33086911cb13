/*
 * Condition returns nextGoal once owner stat 17 falls below stat 8 times threshold, else -1; with
 * threshold 0.5 and stat 8 at 1000, it switches when stat 17 drops under 500.
 */
namespace Worker.Rooms.Entities.Enemies.Behaviors.Goals
{
    public class HealthGoal : EnemyGoal
    {
        private float threshold;

        private int nextGoal;

        public HealthGoal(float newThreshold, int newNextGoal, Enemy newOwner) : base(newOwner)
        {
            threshold = newThreshold;
            nextGoal  = newNextGoal;
        }

        public override int Condition()
        {
            if (owner.stats[17].Value < owner.stats[8].Value * threshold)
            { 
                return nextGoal; 
            }
            return -1;
        }
    }
}
