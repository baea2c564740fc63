/*
 * Belt slot that copies its selection into the animator's "Selected" bool. Select and Deselect
 * return early when the state already matches. OnEnable reapplies the current state whenever the
 * object becomes active.
 */
using UnityEngine;

namespace Survival.Widgets.UI.Cells_Controllers {
    public class UIMainBeltCell : UIItemCell {
        private static int _animSelected  = Animator.StringToHash("Selected");
        
        [SerializeField]
        private Animator _animator;

        public override void Select() {
            if (IsSelected) return;
            Debug.Log("Selected");
            _animator.SetBool(_animSelected, true);
            base.Select();
        }

        public override void Deselect() {
            if (!IsSelected) return;
            Debug.Log("Deselected");
            _animator.SetBool(_animSelected, false);
            base.Deselect();
        }

        private void OnEnable() {
            _animator.SetBool(_animSelected, IsSelected);
        }
    }
}
