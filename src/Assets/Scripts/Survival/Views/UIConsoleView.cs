/*
 * Shows queued count-and-message notifications in a fixed set of slots. Show merges a new entry
 * into a pending one with the same message by adding the counts, then restarts a coroutine. Every
 * 0.2 seconds that coroutine hands the oldest entry to a free pooled element and moves it from
 * _startPoint to the first empty slot. When an element hides, OnHide empties freed slots and pulls
 * later elements toward the first slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Survival.Components;
using UnityEngine;

namespace Survival.Views
{
    public class UIConsoleView : AbstractPanel
    {
        [SerializeField] private Transform[] _points;
        [SerializeField] private List<UIConsoleElementComponent> _elements;
        [SerializeField] private Transform _startPoint;
        
        private List<Element> _list = new List<Element>();
        private List<Point> _pointsList = new List<Point>();
        private Coroutine _routine;
        private string _red = "red";
        private string _white = "white";
        private string _lable;

        private void Awake()
        {
            int index = 0;
            foreach (Transform point in _points)
            {
                _pointsList.Add(new Point
                {
                    Index = index,
                    transform = point
                });
                index++;
            }
        }

        public void SetLable(string lable)
        {
            _lable = lable;
        }

        public void Show(string icon, string message, int count, string background)
        {
            // Pending entries are kept unique by message, which SingleOrDefault relies on, since
            // it throws on duplicates.
            Element current = _list.SingleOrDefault(f => f.Message == message);
            if (current != null)
            {
                // For example, a pending "Wood" entry of 3 plus Show(..., "Wood", -1, ...) leaves
                // one entry of 2.
                current.Count += count;
            }
            else
            {
                _list.Add(new Element
                {
                    Icon = icon,
                    Message = message,
                    Count = count,
                    Background = background
                });
            }

            if (_routine != null)
            {
                // Restarting means each call resets the 0.2 s delay before the next entry appears.
                StopCoroutine(_routine);
            }

            _routine = StartCoroutine(ShowElements());
        }

        private IEnumerator ShowElements()
        {
            while (_list.Count > 0)
            {
                yield return new WaitForSeconds(0.2f);
                
                Point point = GetFreePoint();
                
                if (point == null)
                {
                    // With no free slot or no free element, the entry stays queued and the loop
                    // retries after another 0.2 s, so it runs until the list is empty.
                    continue;
                }
                
                UIConsoleElementComponent element = _elements.Find(f => f.IsFree);

                if (element == null)
                {
                    continue;
                }
                
                Element currentElement = _list[0];
                // Negative counts are red and zero or positive counts white, so -2 becomes
                // "<color=red>-2 x Message</color>".
                string color = currentElement.Count >= 0 ? _white : _red;
                string text = $"<color={color}>{currentElement.Count} x {currentElement.Message}</color>";

                element.Show(_startPoint.position, currentElement.Icon, text, currentElement.Background, OnHide);
                element.Move(point.transform.position);
                _list.RemoveAt(0);

                // Claims the slot so GetFreePoint skips it until OnHide clears it.
                point.Element = element;
            }

            _routine = null;
        }

        /// <summary>
        /// Here i counts the empty slots seen so far and picks the slot to pull from. For example,
        /// with A, B, C in three slots and A freed, B moves to slot 0, then C to slot 1, leaving
        /// slot 2 empty.
        /// </summary>
        private void OnHide()
        {
            int i = 0;
            
            foreach (Point point in _pointsList)
            {
                if (point.Element != null && !point.Element.IsFree)
                {
                    continue;
                }

                point.Element = null;
                
                i++;

                if (i == _pointsList.Count)
                {
                    break;
                }

                Point freePoint = _pointsList[i];
                
                if (freePoint.Element == null)
                {
                    continue;
                }
                
                point.Element = freePoint.Element;
                point.Element.Move(point.transform.position);
                freePoint.Element = null;
            }
        }

        private Point GetFreePoint()
        {
            // Returns the first slot in _points order with no element, or null.
            return _pointsList.Find(f => f.Element == null);
        }

        private class Element
        {
            public string Icon;
            public string Background;
            public string Message;
            public int Count;
        }

        private class Point
        {
            public int Index;
            public Transform transform;
            public UIConsoleElementComponent Element;
        }
    }
}
