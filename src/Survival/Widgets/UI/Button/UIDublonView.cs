/*
 * Dublon count button that pops in by scaling from zero to full size over 0.3 seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Button
{
    public class UIDublonView : UISimpleButton
    {
        [SerializeField] private Text _count;

        public void Show()
        {
            gameObject.SetActive(true);
            // Killing any running tween lets repeated Show calls restart the pop-in from zero.
            transform.DOKill();
            transform.localScale = Vector3.zero;
            transform.DOScale(1f, 0.3f);
        }

        public void SetDublon(int count)
        {
            _count.text = count.ToString();
        }
    }
}
