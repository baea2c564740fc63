/*
 * Popup view that shows one of several header, image and description sets and brings itself to the
 * front when shown.
 */
using System;
using Survival.Views.UIView;
using UnityEngine;

namespace DefaultNamespace.NewYear.InfoPop
{
    public class NewYearInfoWindowView : UIPopupWindow1Button
    {
        [SerializeField] private GameObject[] _headers;
        [SerializeField] private GameObject[] _images;
        [SerializeField] private GameObject[] _decriptions;

        public override void Show(Action listen)
        {
            base.Show(listen);
            ToControl();
        }

        /// <summary>
        /// Moving to the last sibling draws this popup above the other children of its parent.
        /// </summary>
        protected override void ToControl()
        {
            transform.SetAsLastSibling();
        }

        /// <summary>
        /// Sections are numbered from 1, so index 2 shows element 1 of each array; _images and
        /// _decriptions must be at least as long as _headers.
        /// </summary>
        public void SetInfo(int index)
        {
            for (var i = 0; i < _headers.Length; i++)
            {
                _headers[i].SetActive(i + 1 == index);
                _images[i].SetActive(i + 1 == index);
                _decriptions[i].SetActive(i + 1 == index);
            }
        }
    }
}
