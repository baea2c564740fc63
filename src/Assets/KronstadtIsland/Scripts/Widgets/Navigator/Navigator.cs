/*
 * Rotates an on-screen arrow toward the nearest interaction object while showing is switched on.
 * Each frame, Update picks the closest of the interaction manager's components within 150 units of
 * the player and skips targets behind the player's facing. It then projects the target to screen
 * space and turns the arrow about Z toward it. The arrow hides itself when there are no components
 * or none in range.
 */
using System.Collections.Generic;
using Survival.Views;
using Survival.Views.Panels;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using InteractionObjects;
using Things.Models;
using Zenject;

namespace Survival.Widgets
{
    public class Navigator : MonoBehaviour
    {
        #region Fields

        [Inject] private Movement _player;
        [Inject] private UiPointer _uiPointer;
        [Inject] private InteractionManager _interaction;
        
        [SerializeField] private Image _arrow;

        private bool _show;
        #endregion

        #region Public Methods

        public void ShowNearInteractionObject()
        {
            gameObject.SetActive(true);
            _arrow.gameObject.SetActive(true);
            _show = true;
        }

        /// <summary>
        /// Returns the index of the closest component that is strictly under 150 units away, or -1
        /// if there is none; a tie keeps the earlier index.
        /// </summary>
        private int GetNearest(List<InteractionObjectComponent> inters)
        {
            var minDist = 150f;
            int index = -1;
            for (var i = 0; i < inters.Count; i++)
            {
                var dist = (inters[i].transform.position - _player.Position).magnitude;
                if (dist < minDist)
                {
                    minDist = dist;
                    index = i;
                }
            }

            return index;
        }

        #endregion

        #region Private Methods

        private void Awake()
        {
            transform.SetAsFirstSibling();
            Hide();
        }

        public void Hide()
        {
            _arrow.gameObject.SetActive(false);
            _show = false;
        }

        private void Update()
        {
            if (!_arrow.isActiveAndEnabled || !_show) return;

            if (_interaction.MyComponents == null || _interaction.MyComponents.Count == 0)
            {
                Hide();
                return;
            }

            var index = GetNearest(_interaction.MyComponents);
            if (index == -1)
            {
                Hide();
                return;
            }

            var positionInter = _interaction.MyComponents[index].gameObject.transform.position;

            var direction = positionInter - _player.Position;
            var check = Vector3.Dot(_player.transform.forward, direction.normalized);
            // A target behind the player leaves the arrow at its last rotation.
            if (check < 0)
                return;

            var positionOnUi = _uiPointer.WorldToScreenPoint(positionInter);
            positionOnUi = new Vector3(positionOnUi.x, positionOnUi.y, 0);

            // The angle is atan(horizontal / vertical offset) in degrees, negated for targets to
            // the right; for example, offsets of x=100 and y=100 to the right give -45 degrees,
            // and the same offsets to the left give 45.
            var y = Mathf.Abs(positionOnUi.y - _arrow.transform.position.y);
            var x = Mathf.Abs(positionOnUi.x - _arrow.transform.position.x);
            var signX = (positionOnUi.x - _arrow.transform.position.x) / Mathf.Abs(positionOnUi.x - _arrow.transform.position.x);
            var angle = -signX * Mathf.Atan(x / y) * 180 / Mathf.PI;

            if (angle < -90)
                angle = -90;
            if (angle > 90)
                angle = 90;

            _arrow.transform.DORotate(new Vector3(0, 0, angle), 0.05F);
        }

        #endregion
    }
}
