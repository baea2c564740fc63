/*
 * Serializable stat block for one enemy type and level; EnemyModels looks it up by Index, and
 * EnemyFabric sets the spawned prefab's scale from Scale and the drop container's id from
 * ContainerId.
 */
using System;
using UnityEngine;

namespace Survival.Ai.Enemy.Models
{
    [Serializable]
    public class EnemyModel
    {
#pragma warning disable 169
#pragma warning disable 649

        [HideInInspector]
        public string Header;

        public EnemyIndex Index;
        public float Scale;
        public float MovementSpeed;
        public float MaxHP;
        public float Armor;
        public float WalkRadius;
        public float WalkInterval;
        public float PlayerDetectionRadius;
        public float BulletSpeed;
        public float RangeSpitting;
        public float MinDamage;
        public float MaxDamage;
        public float AttackSpeed;
        public float AttackRange;
        public int Exp;
        public string ContainerId;
        public string MarkerIcon;

        /// <summary>
        /// This is the combined "Uid.Level" key of Index, not Index.Uid itself, so for Uid "Shark"
        /// and Level 2 it reads "Shark.2".
        /// </summary>
        public string Uid => Index.ToString();

        /// <summary>
        /// Copies field by field; Index is a reference type, so the copy shares the same EnemyIndex
        /// object with the original, and changing its Uid or Level affects both.
        /// </summary>
        public EnemyModel Clone()
        {
            return new EnemyModel
            {
                Header = Header,
                Index = Index,
                Scale = Scale,
                MovementSpeed = MovementSpeed,
                MaxHP = MaxHP,
                Armor = Armor,
                WalkRadius = WalkRadius,
                WalkInterval = WalkInterval,
                PlayerDetectionRadius = PlayerDetectionRadius,
                BulletSpeed = BulletSpeed,
                RangeSpitting = RangeSpitting,
                MinDamage = MinDamage,
                MaxDamage = MaxDamage,
                AttackSpeed = AttackSpeed,
                AttackRange = AttackRange,
                Exp = Exp,
                ContainerId = ContainerId,
                MarkerIcon = MarkerIcon
            };
        }

#pragma warning restore 169
#pragma warning restore 649
    }
}
