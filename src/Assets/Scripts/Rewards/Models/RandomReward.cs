/*
 * Serializable reward that adds an integer Chance to the inherited kind and amount.
 */
using System;

namespace Acme.Rewards.Models
{
    [Serializable]
    public class RandomReward : Reward
    {
        public int Chance;
    }
}
