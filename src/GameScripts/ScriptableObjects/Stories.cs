/*
 * Asset holding the list of stories set in the editor; GetStorie returns the first whose Uid
 * equals the given uid.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Stories01.Models;

namespace Stories01.ScriptableObjects
{
    [CreateAssetMenu(menuName = "Survival/Stories", fileName = "Stories")]
    public class Stories : ScriptableObject
    {
        [SerializeField] private List<Storie> _stories;
        
        /// <summary>
        /// Returns null when no story matches; with duplicate uids the earliest list entry wins.
        /// </summary>
        public Storie GetStorie(string uid)
        {
            return _stories.FirstOrDefault(s => s.Uid == uid);
        }
    }
}
