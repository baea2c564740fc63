/*
 * The view for the game-over statistics window: text fields for the heading, subheading and three
 * counters, a next button, and a hide driven by the Animator.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

#region

#endregion

namespace Survival.GameOver
{
    public class StatisticsWindowView : AbstractWindowPrefab
    {
        #region Fields

        #region Inspector

        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private Text _heading,
            _subHeader,
            _gameTime,
            _sharkKills,
            _resource;

        [SerializeField]
        private Button _next;

        #endregion

        #endregion

        #region Methods

        public void SetHeading(string text)
        {
            _heading.text = text;
        }

        public void SetSubheader(string text)
        {
            _subHeader.text = text;
        }

        public void Show(long[] statistic)
        {
            // An interstitial ad is requested each time the statistics are shown.
            CytarenSdk.Instance.ShowInterstitial();
            
            // Index 0 is days, 1 is enemy kills and 2 is resources collected, matching the order
            // in which StatisticsWindowManager adds them.
            _gameTime.text = statistic[0].ToString();
            _sharkKills.text = statistic[1].ToString();
            _resource.text = statistic[2].ToString();
        }

        public override void Hide(Action onComplete)
        {
            _animator.SetBool("Hide", true);
            // The hide animation gets 0.5 s before the object is deactivated and onComplete runs.
            DOVirtual.DelayedCall(0.5f,
                () =>
                {
                    gameObject.SetActive(false);
                    onComplete();
                });
        }

        public void Listen(Action onNext)
        {
            _next.ListenClick(onNext);
        }

        public override void Unlisten()
        {
            _next.UnlistenAll();
        }

        #endregion
    }
}
