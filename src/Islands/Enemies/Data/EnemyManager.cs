/*
 * Serializable pair that links an enemy uid string to a TypeManager value.
 */
using Survival.Ai.Enemy.Models;
using System;

namespace Survival.Islands.Data.Enemies
{
    [Serializable]
    public class EnemyManagerData
    {
        public string Uid;
        public TypeManager Manager;
    }
}
