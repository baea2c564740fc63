/*
 * Maps the first quick-slot cells of a storage to activities chosen by each item's ThingUse,
 * keeping parallel arrays of activities and icons that the UI reads. Non-thing activities are
 * pulled out of the injected list, ranked by priority, and when one passes its Check it overrides
 * slot 0 on that refresh. Step refreshes the slots every call and counts calls toward a cooldown
 * that gates non-thing use. Init must run before Step or PressButton, since it allocates the
 * arrays and stores the storage.
 */
using System.Collections.Generic;
using Spreadsheets.Stepables;
using Survival.Drawers;
using Survival.Interfaces;
using Survival.Models;
using Survival.Weapon.Models;
using Things.Enums;
using Things.Models;
using UnityEngine;

namespace Survival.Activities
{
    public class ActivityController : IStepable
    {
        /// <summary>
        /// Number of Step calls after a non-thing use before another is allowed.
        /// </summary>
        private const int GetCount = 60;
        private readonly List<IActivity> _activities;
         private readonly ArmsDrawer _armsDrawer;

         private Containers.IStorage _storage;
         private int _amountActivity;
         private IActivity[] _activeActivities;
         private List<IActivityNonThing> _activityNonThings;
         private string[] _icons;
         private bool _isDisable;
         private int _currentActiveButton;
         private string _lastItem;
         private int _pauseForNonThing;
         private bool _nonThingCanUse;
         private bool _lastCheck;
         private bool _lastPress;

         public ActivityController(List<IActivity> activities, ArmsDrawer armsDrawer)
        {
            _activities = activities;
            _armsDrawer = armsDrawer;
        }

        /// <summary>
        /// Collecting non-thing activities removes them from the shared list, so a second Init
        /// would find none to collect.
        /// </summary>
        public void Init(int amountButtons, Containers.IStorage storage)
        {
            _storage = storage;
            _amountActivity = amountButtons;
            _activeActivities = new IActivity[amountButtons];
            _icons = new string[amountButtons];
            _activityNonThings = GetAllNonThing();
            Activate(true);
        }

        /// <summary>
        /// Deactivating disables every occupied slot and fills each with whatever Get returns for
        /// ThingUse.None.
        /// </summary>
        public void Activate(bool active)
        {
            _isDisable = !active;
            if(active)
            {
                RefreshActivities();
                return;
            }
            for (var a = 0; a < _activeActivities.Length; a++)
            {
                if (_activeActivities[a] != null)
                {
                    _activeActivities[a].Disable();
                }
                _activeActivities[a] = Get(ThingUse.None);
            }
        }

        private void RefreshActivities()
        {
            if (_isDisable)
                return;

            // Only the first amountButtons cells are read; an empty cell clears both the activity
            // and its icon.
            for (var a = 0; a < _amountActivity; a++)
            {
                if (_storage.Cells[a].Thing != null)
                {
                    _activeActivities[a] = Get(_storage.Cells[a].Thing.Use);
                    _icons[a] = _storage.Cells[a].Thing.Icon;
                }
                else
                {
                    _activeActivities[a] = null;
                    _icons[a] = string.Empty;
                }
            }

            var activityNonThing = ActivateNonThing();
            // If a non-thing activity was showing and pressed, but none passes its Check now, the
            // press flag is cleared and the arms hidden so its model does not linger.
            if (_lastPress && _lastCheck && activityNonThing == null)
            {
                _lastPress = false;
                _armsDrawer.Disable();
            }

            _lastCheck = activityNonThing != null;

            // A passing non-thing activity replaces slot 0 and is stepped; arms for the current
            // button are drawn only when no non-thing activity is active.
            if (activityNonThing != null)
            {
                _activeActivities[0] = activityNonThing;
                _icons[0] = activityNonThing.Icon;
                activityNonThing.Step();
            }
            else
            {
                DrawArms(_currentActiveButton);
            }
        }

        /// <summary>
        /// Returns the first passing activity in priority order, so a higher-priority one wins when
        /// several pass.
        /// </summary>
        private IActivityNonThing ActivateNonThing()
        {
            foreach (var activity in _activityNonThings)
            {
                if (activity.Check())
                    return activity;
            }

            return null;
        }

        /// <summary>
        /// Returns true only when a thing-backed activity acted. Switching to another button first
        /// hides the arms and disables the previously active slot.
        /// </summary>
        public bool PressButton(int index)
        {
            if (_isDisable)
                return false;

            if (_activeActivities[index] == null)
            {
                return false;
            }

            if (index != _currentActiveButton)
            {
                DisableArms();
                if (_activeActivities[_currentActiveButton] != null)
                {
                    _activeActivities[_currentActiveButton].Disable();
                }
            }

            _currentActiveButton = index;
            // Refreshing here makes slot 0 reflect a non-thing override before deciding how to
            // act.
            RefreshActivities();
            if (_activeActivities[_currentActiveButton] != null && _activeActivities[_currentActiveButton].Type != ThingUse.NonThing)
            {
                _activeActivities[_currentActiveButton].Act(_storage.Cells[index].Thing);
                return true;
            }

            // Non-thing activities act only after the cooldown; acting clears the permission and
            // sets the press flag that RefreshActivities later uses to hide the arms.
            if (_nonThingCanUse)
            {
                _activeActivities[_currentActiveButton]?.Act();
                _nonThingCanUse = false;
                _lastPress = true;
            }

            return false;
        }

        public string[] GetActiveIcons()
        {
            return _icons;
        }

        public bool[] GetUses()
        {
            var uses = new bool[_amountActivity];
            for (var a = 0; a < _amountActivity; a++)
            {
                if (_activeActivities[a] != null && _activeActivities[a].IsUse())
                {
                    uses[a] = true;
                }
            }

            return uses;
        }

        public bool IsBlinkingIcon()
        {
            return _activeActivities[0] != null && _activeActivities[0].Type == ThingUse.NonThing && _nonThingCanUse;
        }

        /// <summary>
        /// Returns -1 when cell 0 is empty or slot 0 is not a long-range weapon; otherwise asks the
        /// weapon for ammo of the cell item's uid.
        /// </summary>
        public int GetAmountAmmo()
        {
            var longrangeWeapon = _activeActivities[0] as LongrangeWeapon;
            var item = _storage.Cells[0].Thing;
            if (item == null)
                return -1;
            
            var count = longrangeWeapon?.GetAmountAmmo(item.Uid.Uid);
            return count ?? -1;
        }

        /// <summary>
        /// Slot 0 reports the activity's own durability when it has one; other cases use the cell's
        /// percentage, 0 for an empty cell, and slot 0 reads 0 while a non-thing icon blinks.
        /// </summary>
        public float GetDurability(int index)
        {
            if (index == 0 && _activeActivities[0] != null && _activeActivities[0] is IActivityWithDurability durability)
            {
                return durability.GetDurability();
            }

            var get = _storage.Cells[index].Thing == null ? 0 : _storage.Cells[index].DurabilityPercent;
            if (index == 0 && IsBlinkingIcon())
            {
                get = 0;
            }

            return get;
        }

        /// <summary>
        /// Returns the first activity whose Type matches. Weapon-typed activities seen before that
        /// are remembered, so with no match the last Weapon in the list is returned, or null if
        /// there is none. Example: list [Weapon, Axe] with type Bow returns the Weapon entry; with
        /// type Axe it returns the Axe.
        /// </summary>
        private IActivity Get(ThingUse type)
        {
            IActivity fist = null;
            foreach (var activity in _activities)
            {
                if (activity.Type == type)
                {
                    return activity;
                } 

                if (activity.Type == ThingUse.Weapon)
                {
                    fist = activity;
                }
            }

            return fist;
        }

        public bool IsPaused { get; private set; }

        /// <summary>
        /// Refresh runs before the cooldown count, so a permission granted in this call is first
        /// usable on the next press.
        /// </summary>
        public void Step()
        {
            RefreshActivities();
            RefreshPauseForNonThing();
        }

        /// <summary>
        /// When the cell's item uid string differs from the last drawn one, the arms are disabled
        /// before drawing so the model is swapped; the same item is just drawn again.
        /// </summary>
        public void DrawArms(int index)
        {
            if (_activeActivities[index] == null)
            {
                _armsDrawer.Disable();
                return;
            }

            if (_lastItem != _storage.Cells[index].Thing.Uid.ToString())
            {
                _armsDrawer.Disable();
            }

            _armsDrawer.Draw(_storage.Cells[index].Thing.Uid.ToString());
            _lastItem = _storage.Cells[index].Thing.Uid.ToString();
        }

        public void DisableArms()
        {
            if (_armsDrawer == null)
                return;
            _armsDrawer.Disable();
        }

        private List<IActivityNonThing> GetAllNonThing()
        {
            var list = new List<IActivityNonThing>();
            var listIndex = new List<int>();
            for (var a = 0; a < _activities.Count; a++)
            {
                if (_activities[a].Type == ThingUse.NonThing)
                {
                    var nonThing = (IActivityNonThing) _activities[a];
                    list.Add(nonThing);
                    listIndex.Add(a);
                }
            }

            // Indices were collected in ascending order and each removal shifts later entries down
            // by one, hence subtracting a. Example: non-things at 1 and 3 remove index 1, then
            // index 2.
            for (var a = 0; a < listIndex.Count; a++)
            {
                _activities.RemoveAt(listIndex[a] - a);
            }
            // Negating the comparison sorts by descending Priority.
            list.Sort((a, b) => - a.Priority.CompareTo(b.Priority));

            return list;
        }

        /// <summary>
        /// Counts Step calls while use is blocked; on the 60th the counter resets and use is
        /// allowed again.
        /// </summary>
        private void RefreshPauseForNonThing()
        {
            if (!_nonThingCanUse)
            {
                _pauseForNonThing++;
                if (_pauseForNonThing >= GetCount)
                {
                    _pauseForNonThing = 0;
                    _nonThingCanUse = true;
                }
            }
        }
    }
}
