/*
 * Looks up statuses by uid in the list it was given and returns the first match; an unknown uid,
 * or a missing Health, Hunger or Thirst, yields null.
 */
using System.Collections.Generic;
using Survival.Scales.Interfaces;
using Survival.Scales.Statuses;

namespace Survival.Models
{
    public class PlayerStatus
    {
        private readonly List<Status> _statuses;

        public PlayerStatus(List<Status> statuses)
        {
            _statuses = statuses;
        }

        public IEnumerable<IStatus> Statuses => _statuses;

        public Status Health => Get("Health");
        public Status Hunger => Get("Hunger");
        public Status Thirst => Get("Thirst");

        public IStatus GetStatus(string uid)
        {
            return Get(uid);
        }

        private Status Get(string uid)
        {
            // A linear search runs on every access, including each named property.
            return _statuses.Find(s => s.Uid == uid);
        }
    }
}
