/*
 * Roulette-style prize reveal: cells are created from an icon and an amount, laid out in a row 194
 * units apart and scrolled left each frame at a slowing speed until they have moved far enough to
 * stop the chosen prize near the center, then a callback runs. EndRotate then shows the won item
 * in a separate take cell, and ClearCells removes the spawned cells between uses.
 */
using System.Collections.Generic;
using UnityEngine;
using Survival.Widgets.UI.Button;
using UnityEngine.UI;
using Survival.Controllers;
using System;
using UnityEngine.UI.Extensions;
using Acme.Gui.Interfaces;

namespace Survival.Views.UIView
{
    public class SuperboxWindowReceivePrize : SlidingWindowPrefab, IPopUp
    {
        [SerializeField]
        private UISimpleButton _onTakeButton;

        [SerializeField]
        private SuperboxReceivePrizeCell _cellPrefab;

        [SerializeField]
        private Transform _placeForCells;

        [SerializeField]
        private SuperboxReceivePrizeCell _takeCell;
        [SerializeField]
        private Text _nameTakeItemText;

        [SerializeField]
        private ToJ.Mask _mask;

        [Header("Настройки")]
        [SerializeField]
        private float _startSpeed;
        [SerializeField]
        private float _speedDown1;
        [SerializeField]
        private float _speedDown2;

        /// <summary>
        /// Created on the first CreateCell call; RotateCells needs at least one CreateCell call
        /// before it.
        /// </summary>
        private List<SuperboxReceivePrizeCell> _cells;

        private bool _isRotate;
        private float _startTime;
        private float _speed;
        private float _distance;
        private float _beginDistance;
        private int _circleCount;

        private Action _onEnd;

        public void CreateCell(string icon, int amount)
        {
            var cell = Instantiate(_cellPrefab, _placeForCells, false);
            cell.Set(icon, amount);
            cell.transform.localPosition = Vector3.zero;
            if (_cells == null)
            {
                _cells = new List<SuperboxReceivePrizeCell>();
            }
            _cells.Add(cell);
        }

        public void ClearCells()
        {
            _takeCell.gameObject.SetActive(false);

            if (_cells == null)
            {
                return;
            }

            for (int i = 0; i < _cells.Count; ++i)
            {
                Destroy(_cells[i].gameObject);
            }

            _cells.Clear();
        }

        public void ShowButton(bool show)
        {
            _onTakeButton.gameObject.SetActive(show);
        }

        public void Listen(Action onTake)
        {
            _onTakeButton.Listen(onTake);
        }

        public override void Unlisten()
        {
            _onTakeButton.Unlisten();
        }

        public void RotateCells(string stopItem, int stopAmount, Action onEnd)
        {
            _onEnd = onEnd;

            for (int i = 0; i < _cells.Count; ++i)
            {
                // Places cell j at x = (j - 6) * 194, so cell 6 sits at 0 and each later cell is
                // one step to the right.
                _cells[_cells.Count - 1 - i].transform.localPosition = new Vector2((_cells.Count - 7) * 194 - i * 194, 0);
            }

            int nearlyLastIndex = FindNearlyLast(stopItem, stopAmount);

            // Scrolling left by this much brings the chosen cell to about x 0, offset by -70 to 69
            // units: index 20 gives 2716 plus the offset.
            _distance = (nearlyLastIndex - 6) * 194 + UnityEngine.Random.Range(-70, 70);

            _beginDistance = _distance;

            // Negative speed moves the cells left.
            _speed = -_startSpeed;

            _isRotate = true;
        }

        private int FindNearlyLast(string item, int amount)
        {
            int count = 0;

            // Scans from the end and returns the second-to-last cell matching both icon and
            // amount; with fewer than two matches it returns 0, which makes the distance negative,
            // so the next Update ends the spin at once.
            for (int i = _cells.Count - 1; i >= 0; --i)
            {
                if (_cells[i].GetIcon() == item && _cells[i].GetAmount() == amount)
                {
                    if (count == 0)
                    {
                        ++count;
                        continue;
                    }
                    return i;
                }
            }

            return 0;
        }

        void Update()
        {
            if (!_isRotate)
            {
                return;
            }

            // Slows by speedDown1 each frame within 16 cells (3104) of the stop while faster than
            // 300, and again inside the last 2 cells (388), where both rules apply together.
            if (_distance < 3104 && _speed < -300)
            {
                _speed -= _speed * _speedDown1 * Time.deltaTime;
            }

            if (_distance < 388)
            {
                _speed -= _speed * _speedDown1 * Time.deltaTime;
            }

            // Speed never drops below 15 units per second, so the row always reaches its stop.
            if (_speed > -15)
                _speed = -15;

            for (int i = 0; i < _cells.Count; ++i)
            {
                _cells[i].transform.localPosition = new Vector2(_cells[i].transform.localPosition.x + _speed* Time.deltaTime, 0);
            }

            // Distance counts down the travel actually made this frame.
            _distance -= Mathf.Abs(_speed * Time.deltaTime);

            // Reaching zero stops the spin and calls the callback passed to RotateCells once.
            if (_distance <= 0)
            {
                _isRotate = false;
                _onEnd();
            }
        }

        private int GetMinXCell()
        {
            float minX = _cells[0].transform.localPosition.x;
            int index = 0;

            for (int i = 1; i < _cells.Count; ++i)
            {
                if (_cells[i].transform.localPosition.x <= minX)
                {
                    minX = _cells[i].transform.localPosition.x;
                    index = i;
                }
            }
            return index;
        }

        /// <summary>
        /// Shows the won item in the take cell, which ClearCells hides again.
        /// </summary>
        public void EndRotate(string icon, int quantity, string name)
        {
            _takeCell.gameObject.SetActive(true);
            _takeCell.Set(icon, quantity);
            _nameTakeItemText.text = name;
        }

        public void MaskEnabled(bool state)
        {
            _mask.IsMaskingEnabled = state;
        }
    }
}
