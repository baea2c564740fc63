/*
 * Serializable respawn modes; None is explicitly 0 and the rest follow from it.
 */
using System;

namespace Save
{
    [Serializable]
    public enum RespawnType
    {
        None = 0,
        NewGame,
        Free,
        Video,
        Dublon,
        OneWay,
        GameOver
    }
}
