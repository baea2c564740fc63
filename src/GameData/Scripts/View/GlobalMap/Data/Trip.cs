/*
 * Serializable record of a trip: start and finish numbers plus a timer id. ResetTrip sets all
 * three to 0, the same values that new Trip() gives.
 */
using System;

namespace Survival.GlobalMap.Data
{
    [Serializable]
    public class Trip
    {
        public int Start;
        public int Finish;
        public int IdTimer;

        public Trip(int start = 0, int finish = 0, int timer = 0)
        {
            Start = start;
            Finish = finish;
            IdTimer = timer;
        }

        public void ResetTrip()
        {
            Start = 0;
            Finish = 0;
            IdTimer = 0;
        }

        public override string ToString()
        {
            return string.Format("from {0} to {1} _ timerId-{2}", Start, Finish, IdTimer);
        }
    }
}
