/*
 * Serializable story record pairing a uid with its array of steps, both read-only from outside.
 */
using System;
using UnityEngine;

namespace Stories01.Models
{
    [Serializable]
    public class Storie
    {
        [SerializeField] private string _uid;
        [SerializeField] private Step[] _steps;

        public string Uid => _uid;
        public Step[] Steps => _steps;
    }
}
