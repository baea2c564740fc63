/*
 * Serializable state of one island: its index, type, world position, remaining enemies, drop
 * containers and trash, plus a timer id and a moving flag.
 */
using System;
using System.Collections.Generic;
using DefaultNamespace.Survival.Islands;
using UnityEngine;

namespace Survival.Islands.Data
{
    [Serializable]
    public class IslandModel
    {
        public Activities.Index Index;

        public string id;
        public IslandTypes IslandType;
        public Vector3 Position;
        public List<Ai.Enemy.Models.EnemyIndex> Enemies;
        public List<DropContainersForIsland> Containers;
        public List<TrashForIsland> Trash;
        public int TimerId;
        public bool InMoving;

        /// <summary>
        /// Starts with empty enemy, container and trash lists; id, TimerId and InMoving keep their
        /// default values here.
        /// </summary>
        public IslandModel(IslandTypes islandType, Activities.Index index, Vector3 position)
        {
            Index = index;
            IslandType = islandType;
            Position = position;
            Enemies = new List<Ai.Enemy.Models.EnemyIndex>();
            Containers = new List<DropContainersForIsland>();
            Trash = new List<TrashForIsland>();
        }

        public string GetDescription()
        {
            return IslandType.ToString();
        }
    }
}
