/*
 * Item cell whose pointer-down and begin-drag handlers are overridden with empty bodies, so the
 * base UIDragItemCell versions never run.
 */
using Survival.Widgets.UI.Cells_Controllers;
using UnityEngine.EventSystems;

namespace DefaultNamespace.Survival.Player3d
{
    public class UIDragPlayerCell : UIDragItemCell
    {
        public override void OnPointerDown(PointerEventData eventData)
        {
            //do nothing
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            //do nothing
        }
    }
}
