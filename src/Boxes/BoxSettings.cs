/*
 * An asset listing box settings, with lookup by Uid.
 */
using System.Linq;
using UnityEngine;

namespace Boxes
{
    [CreateAssetMenu(menuName = "BoxSettings", fileName = "BoxSettings")]
    public class BoxSettings : ScriptableObject
    {
        [SerializeField]
        private BoxSetting[] _boxes = new BoxSetting[0];

        public BoxSetting Get(string uid)
        {
            // Gives the first matching entry, or null when no Uid matches.
            return _boxes.FirstOrDefault(b => b.Uid == uid);
        }
    }
}
