/*
 * A simple button that drives an Animator on the same object by firing its "Blink" or "Off"
 * trigger; the Animator is fetched in Awake, so the triggers need Awake to have run.
 */
using UnityEngine;
using Survival.Widgets.UI.Button;

namespace Survival.Widgets
{
    [RequireComponent(typeof(Animator))]
    public class UIBlinkButton : UISimpleButton
    {
        #region Fields

        private Animator _animator;

        #endregion

        #region Methods

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void Blink()
        {
            _animator.SetTrigger("Blink");
        }

        public void Off()
        {
            _animator.SetTrigger("Off");
        }

        #endregion
    }
}
