/*
 * Asset holding the resource definitions; Find returns the one whose Uid matches and throws unless
 * exactly one matches.
 */
using System.Linq;
using UnityEngine;

namespace Survival.Ux
{
    [CreateAssetMenu(menuName = "Survival/ResourcesData", fileName = "Data")
    ]
    public class ResourcesDataBase : ScriptableObject
    {
        [SerializeField] private Resource[] _resources;

        public Resource Find(string uid)
        {
            return _resources.Single(x => x.Uid == uid);
        }
    }
}
