/*
 * Upgrade tables for storage, looked up by uid. Each StorageModel lists levels with a size and a
 * cost, and every query finds the first level whose size is strictly greater than the given
 * current size. Next returns that level's size and cost and throws when no such level exists.
 * CurrentLevel returns that level's index, or the level count when none is larger. NextSize
 * returns that level's size, or 0 when none is larger.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Survival.Drag
{
    [CreateAssetMenu(menuName = "Backpack/BackpackSettings", fileName = "BackpackSettings")]
    public class ExtendableBackpackSettings : ScriptableObject
    {
        [SerializeField] private StorageModel[] _models;
        [SerializeField] private StorageModel[] _paidModels;
        [SerializeField] private StorageModel[] _iosModels;

        public void Next(string uid, int size, out int nextSize, out int nextCost)
        {
            StorageModel model = GetModel(uid);
            // With level sizes 10, 15 and 20 and a size of 12, the scan stops at index 1 and gives
            // a nextSize of 15. Levels must be in ascending size for the first larger entry to be
            // the next one.
            int index = -1;
            for (int i = 0; i < model.Levels.Length; i++)
            {
                if (model.Levels[i].Size > size)
                {
                    index = i;
                    break;
                }
            }

            // Reached when the size is at or above every level's size, for example 20 in the case
            // above.
            if (index == -1)
            {
                throw new Exception("Не найдена стоимость по текущему количеству ячеек");
            }

            nextSize = model.Levels[index].Size;
            nextCost = model.Levels[index].Cost;
        }

        public int MaxSize(string uid)
        {
            StorageModel model = GetModel(uid);
            // Size of the last listed level, which is the largest only when the levels are in
            // ascending order.
            return model.Levels.Last().Size;
        }

        public int Maxlevel(string uid)
        {
            StorageModel model = GetModel(uid);
            // The level count, the same value CurrentLevel returns once no larger level remains.
            return model.Levels.Length;
        }

        public int CurrentLevel(string uid, int size)
        {
            StorageModel model = GetModel(uid);
            int index = -1;
            for (int i = 0; i < model.Levels.Length; i++)
            {
                if (model.Levels[i].Size > size)
                {
                    index = i;
                    break;
                }
            }
            
            // With sizes 10, 15 and 20, a size of 20 gives 3, equal to Maxlevel; 5 gives 0 and 12
            // gives 1.
            if (index == -1)
            {
                return model.Levels.Length;
            }
            
            return index;
        }

        public int NextSize(string uid, int size)
        {
            StorageModel model = GetModel(uid);
            int index = -1;
            for (int i = 0; i < model.Levels.Length; i++)
            {
                if (model.Levels[i].Size > size)
                {
                    index = i;
                    break;
                }
            }

            // 0 means no further level, the case where Next throws.
            if (index == -1)
            {
                return 0;
            }

            return model.Levels[index].Size;
        }
        
        /// <summary>
        /// Matches the uid exactly. First throws InvalidOperationException when nothing matches, so
        /// every public query fails for an unknown uid.
        /// </summary>
        private StorageModel GetModel(string uid) => _models.First(sm => sm.Uid == uid);

        
    }

    [Serializable]
    public class StorageModel
    {
        [SerializeField] private string _uid;
        [SerializeField] private Level[] _levels;

        public Level[] Levels => _levels;

        public string Uid => _uid;

        [Serializable]
        public class Level
        {
            public int Size;
            public int Cost;
        }
    }
}
