/*
 * Serializable record of where the player is: a Position state plus an island Index and an anchor
 * number. A new instance starts at anchor 1 in the Anchor state, with Island left at its default
 * value.
 */
using System;
using Survival.Activities;
using UnityEngine;

namespace Survival.GlobalMap.Data
{
    [Serializable]
    public class PlayerPosition
    {
        public Position State;
        public Index Island;
        public int Anchor;
        public PlayerPosition()
        {
            State = Position.Anchor;
            Anchor = 1;
        }

        public override string ToString()
        {
            return string.Format("State = {0}, Island = {1}, Anchor = {2}", State, Island, Anchor);
        }
    }
}
