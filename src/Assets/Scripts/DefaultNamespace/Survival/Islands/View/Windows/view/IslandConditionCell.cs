/*
 * Unity component holding inspector-assigned image and two text references for one displayed cell.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.Survival.Islands.View.Windows.View
{
    public class IslandConditionCell : MonoBehaviour
    {
        public Image Image;
        public Text Description;
        public Text Amount;
    }
}
