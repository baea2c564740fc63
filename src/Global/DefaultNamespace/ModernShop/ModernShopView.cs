/*
 * Builds and updates the shop panel: a column of rubric buttons, line containers, and the cells
 * placed in those lines or, for mail, directly under the lines area. Rubric buttons are addressed
 * by their position in creation order, so every index-taking setter and Listen assume the order
 * the caller used in CreateRubricButton. Lines are either made here from a prefab or handed over
 * through RecieveLines, and DestroyLines later destroys them in both cases. Every cell created
 * here goes into one list, so DestroyCells can unlisten and remove all of them together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using DefaultNamespace.ModernShop.Mail;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace DefaultNamespace.ModernShop
{
    public class ModernShopView : AbstractPanel
    {
        [Header("Рубрики")] 
        [SerializeField] private Transform _placeForRubricButtons;
        [SerializeField] private RubricButton _prefabRubricButton;
        [Header("Линии")] 
        [SerializeField] private Transform _placeForLines;
        [SerializeField] private GameObject _prefabLine;
        [Header("Ячейки")]
        [SerializeField] private MailCell _emptyMailCell;
        [SerializeField] private MailCell _mailCell;
        [SerializeField] private ScrollRect _scrollRect;
        
        [Inject] private DiContainer _di;
        [Inject] private Acme.Localization.Controllers.LocalizationManager _localization;
        [Inject] private global::Survival.Controllers.PlayerManager _player;
        
        [Serializable]
        private class TypeAndCell
        {
            public TypeModernShopCell Type;
            public ModernShopBaseCellView Cell;
        }
        
        public class Thing
        {
            public Item Item;
            public int Quantity;

            public Thing(Item item, int quantity)
            {
                Item = item;
                Quantity = quantity;
            }
        }

        /// <summary>
        /// The position in this list is the rubric index used by the Set*, Select and Listen
        /// methods.
        /// </summary>
        private readonly List<RubricButton> _rubricButtons = new List<RubricButton>();
        /// <summary>
        /// Holds both self-made and received line objects; DestroyLines destroys all of them.
        /// </summary>
        private readonly List<GameObject> _lines = new List<GameObject>();
        private readonly List<ModernShopBaseCellView> _cells = new List<ModernShopBaseCellView>();

        /// <summary>
        /// Set runs before injection and hides the optional parts of the button; the red mark is
        /// then cleared explicitly.
        /// </summary>
        public void CreateRubricButton(string name, string icon)
        {
            var button = Instantiate(_prefabRubricButton, _placeForRubricButtons, false);
            button.Set(icon, name);
            _di.Inject(button);
            _rubricButtons.Add(button);
            button.SetRedMark(false);
        }

        /// <summary>
        /// Unlike SetMailCounter, this setter and the next two do not check the index, so it must
        /// lie within the created buttons.
        /// </summary>
        public void SetRubricLines(int index, bool lineUp, bool lineBottom)
        {
            _rubricButtons[index].SetLines(lineUp, lineBottom);
        }

        public void SetRubricSoon(int index, string soonText)
        {
            _rubricButtons[index].SetSoon(soonText);
        }

        public void SetRedMarkOnRubric(int index, bool isRedMark)
        {
            _rubricButtons[index].SetRedMark(isRedMark);
        }

        public void SetRubricRibbon(int index, TypeRibbon type)
        {
            _rubricButtons[index].SetRibbon(type);
        }

        /// <summary>
        /// Out-of-range indexes, including -1, are ignored, so callers can pass the index of a mail
        /// rubric that was never created.
        /// </summary>
        public void SetMailCounter(int indexMailButton, int countMessages)
        {
            if (indexMailButton < 0 || indexMailButton >= _rubricButtons.Count)
            {
                return;
            }
            _rubricButtons[indexMailButton].SetMailCounter(countMessages);
        }

        /// <summary>
        /// Old lines are destroyed first, so calling this twice leaves exactly amount lines.
        /// </summary>
        public void CreateLines(int amount)
        {
            DestroyLines();
            for (var i = 0; i < amount; i++)
            {
                var line = Instantiate(_prefabLine, _placeForLines, false);
                _lines.Add(line);
            }
        }
        
        /// <summary>
        /// Takes ownership of lines built elsewhere, for example by ShopInCraftView.CreateLines;
        /// they are destroyed with the rest on the next DestroyLines or CreateLines.
        /// </summary>
        public void RecieveLines(GameObject[] lines)
        {
            DestroyLines();
            _lines.AddRange(lines);
        }

        public void DestroyLines()
        {
            for (var i = 0; i < _lines.Count; i++)
            {
                Destroy(_lines[i]);
            }
            _lines.Clear();
        }

        /// <summary>
        /// rubricUids is matched by position, so it needs at least as many entries as there are
        /// buttons; button i reports rubricUids[i] to onRubric.
        /// </summary>
        public void Listen(Action<string> onRubric, List<string> rubricUids)
        {
            if (_rubricButtons == null)
            {
                return;
            }

            for (var i = 0; i < _rubricButtons.Count; i++)
            {
                _rubricButtons[i].Listen(onRubric, rubricUids[i]);
            }
        }

        public override void Unlisten()
        {
            base.Unlisten();
            if (_rubricButtons == null)
            {
                return;
            }

            for (var i = 0; i < _rubricButtons.Count; i++)
            {
                _rubricButtons[i].Unlisten();
            }
        }

        public void DestroyRubricButtons()
        {
            if (_rubricButtons == null)
            {
                return;
            }
            
            for (var i = 0; i < _rubricButtons.Count; i++)
            {
                if (_rubricButtons[i] != null && _rubricButtons[i].gameObject != null)
                {
                    Destroy(_rubricButtons[i].gameObject);
                }
            }
            _rubricButtons.Clear();
        }

        /// <summary>
        /// Exactly one button shows its selection image; an index outside the range deselects all
        /// of them.
        /// </summary>
        public void SelectRubric(int indexRubric)
        {
            if (_rubricButtons == null)
            {
                return;
            }

            // Resets the cell scroll to the top whenever a rubric is chosen.
            _scrollRect.verticalNormalizedPosition = 1;
            for (var i = 0; i < _rubricButtons.Count; i++)
            {
                _rubricButtons[i].Select(i == indexRubric);
            }
        }

        public void DestroyCells()
        {
            for (var i = 0; i < _cells.Count; i++)
            {
                _cells[i].Unlisten();
                if (_cells[i] != null && _cells[i].gameObject != null)
                {
                    Destroy(_cells[i].gameObject);
                }
            }
            _cells.Clear();
        }

        public void DestroyCell(int index)
        {
            if (index >= _cells.Count || _cells[index] != null)
            {
                _cells[index].Unlisten();
            }
            Destroy(_cells[index].gameObject);
        }

        /// <summary>
        /// The container resolves a prefab of type T, which is cloned under the given line and then
        /// injected as a whole GameObject; line must index an existing line.
        /// </summary>
        public T Create<T>(int line) where T : ModernShopBaseCellView
        {
            var prefab = _di.Resolve<T>();
            var cell = Instantiate(prefab, _lines[line].transform, false);
            _di.InjectGameObject(cell.gameObject);
            _cells.Add(cell);
            return cell;
        }
        
        /// <summary>
        /// Mail cells are parented to the lines area itself, not to a line. Only active cells get
        /// the click listener, which reports index back through onClick; inactive ones show the
        /// non-active button.
        /// </summary>
        public void CreateMailCell(Item item, int quantity, string name, Action<int> onClick, int index, bool isActive)
        {
            var cell = Instantiate(_mailCell, _placeForLines, false);
            var buttonName = _localization.Get("IslandReward.Take");
            cell.Set(item, quantity, name, buttonName);
            if (isActive)
            {
                cell.Listen(onClick, index);    
            }
            cell.SetActive(isActive);
            _cells.Add(cell);
        }

        public void CreateEmptyMailCell(string text)
        {
            var cell = Instantiate(_emptyMailCell, _placeForLines, false);
            cell.Set(text);
            _cells.Add(cell);
        }

        /// <summary>
        /// Needs at least one created cell, because Last throws on an empty list.
        /// </summary>
        public void DeactivateLast()
        {
            _cells.Last().gameObject.SetActive(false);
        }
    }
}
