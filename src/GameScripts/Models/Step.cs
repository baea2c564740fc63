/*
 * Serializable story step holding a uid and an icon name, both exposed read-only to other code.
 */
using System;
using UnityEngine;

namespace Stories01.Models
{
    [Serializable]
    public class Step
    {
        [SerializeField] private string _uid;
        [SerializeField] private string _icon;

        public string Icon => _icon;
        public string Uid => _uid;
    }
}
