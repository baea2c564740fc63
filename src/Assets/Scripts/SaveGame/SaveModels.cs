/*
 * Serializable records for the save data: PlayerJson holds the whole player state and Status one
 * vital, while RecipeJson and TutorialJson are small holders.
 */
#region using directives

using System.Collections.Generic;
using Things.Models;
using Containers.Models;
using Survival.Models;
using UnityEngine;

#endregion

namespace Save.Models
{
    [System.Serializable]
    public class PlayerJson
    {
        /// <summary>
        /// Default name for a fresh record; the sandbox and carry-over paths copy the saved Name
        /// over it.
        /// </summary>
        public string Name = "玩家";

        public Vector3 Position;

        public int Level;

        public float CurrentExpirience;

        public int Dublon;

        public bool IsDie;

        /// <summary>
        /// Read together with IsDie on load to choose GameOver, a respawn, or a process clear.
        /// </summary>
        public RespawnType RespawnType;

        public string Death;

        public Status Hunger;

        public Status Thirst;

        public Status Health;

        public List<StorageJson> Containers;

        public string[] UidEntries;

        public LongEntry[] Entries;

        public List<Ingredient> SavedItems;

        public List<string> RecipeUids;

        public List<long> RecipeTimers;

        public float TotalPlayerTime;
        
        public float CurrentWorldTime;

        public bool ToCharacteristic;
    }

    [System.Serializable]
    public class RecipeJson
    {
    }


    [System.Serializable]
    public class Status
    {
        /// <summary>
        /// SaveGameManager copies these to and from PlayerStatus; a Health Value of 0 is read on
        /// load as no saved status.
        /// </summary>
        public int Value;
        public float AdvTimer;
        public float Timer;
        public int Step;
    }

    [System.Serializable]
    public class TutorialJson
    {
        public bool IsTutorialDone;
    }
}
