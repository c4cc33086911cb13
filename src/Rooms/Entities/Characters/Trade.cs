/*
 * Tracks one side of a trade with another party: sixteen toggled offer slots and a ready flag set
 * by Accept and cleared by UnReady.
 */
namespace Worker.Rooms.Entities.Characters
{
    public class Trade
    {
        public bool[] offers { get; private set; }
        public readonly int otherId;

        public long timer { get; private set; }

        public bool ready { get; private set; }
        
        public Trade(int newOtherId)
        {
            offers = new bool[16]; 
            otherId = newOtherId;
        }

        public void UnReady()
        {
            ready = false;
        }

        public void Accept()
        {
            ready = true;
        }

        public void SetOffer(int index)
        {
            // Out-of-range indexes are ignored, and a valid index flips that slot, so two calls
            // restore it.
            if (index < 0 || index >= offers.Length)
            {
                return;
            }

            if (offers[index])
            {
                offers[index] = false;
            }
            else
            {
                offers[index] = true;
            }
        }
    }
}
