/*
 * Reward model implementing IReward with a RewardType kind and a float amount.
 */
using Acme.Rewards.Enums;
using Acme.Rewards.Interfaces;
using Acme.Utils.Attributes;
using UnityEngine;

namespace Acme.Rewards.Models
{
    public class Reward : IReward
    {
        public RewardType Kind;

        public float Amount;
    }
}
