/*
 * Shows the first-person hands and the tool they hold, plays that tool's draw and use Animation
 * clips, and runs callbacks timed against those clips. Start makes a hidden copy of every tool
 * mesh listed in ArmsData. Draw picks one by name and shows it. Use and UseWeapon play its use
 * clip, set a cooldown and start CompleteAction, which runs the start callback, sends the delay
 * through the static Reload, waits, and then runs the main callback. Delay and Reload are static,
 * so every instance shares them. Disable cancels pending coroutines and hides the current tool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Things.Enums;
using UnityEngine;
using Zenject;

#region

using Survival.Activities;
using Survival.Models;

#endregion

namespace Survival.Drawers
{
    /// <summary>
    ///     Class for drawing of hands with items in first view.
    /// </summary>
    public class ArmsDrawer : MonoBehaviour
    {
        #region Fields

        #region Inspector

        [SerializeField]
        private Animation _animator;

        [SerializeField]
        private GameObject _arms;

        [SerializeField]
        private GameObject _boatArms;

        /// <summary>
        /// Holds one entry per ArmsData tool, built in Start. Lookups by name scan it in order.
        /// </summary>
        private readonly List<ToolsSettings> _tools =
            new List<ToolsSettings>();

        /// <summary>
        /// CompleteAction invokes this with the current Delay just before its wait starts.
        /// </summary>
        public static Action<float> Reload;

        /// <summary>
        /// The Time.time value before which Use and UseWeapon do nothing. Each use sets it to the
        /// current time plus Delay.
        /// </summary>
        private float _nextTime;

        [SerializeField]
        private Transform _parent;

        #endregion

        #region Injects

        [Inject]
        private ArmsData _db;
        private ToolsSettings _current;

        [Inject]
        private DiContainer _di;

        #endregion

        #endregion

        #region Properties

        public bool IsDrawing
        {
            get;
            private set;
        }

        /// <summary>
        /// Twice the clip length in seconds, divided by its playback speed. A 0.5 s clip at speed 1
        /// gives 1 s; at speed 2 it gives 0.5 s.
        /// </summary>
        public static float Delay
        {
            get;
            private set;
        }

        public GameObject Current =>
            _current != null ? _current.ObjectMesh : null;

        #endregion

        #region MonoBehavior

        private void Start()
        {
            IsDrawing = false;
            foreach (Tools i in _db.List)
            {
                // Each mesh copy is parented to _parent without keeping its world position, and
                // stays inactive until Draw selects it.
                GameObject instance = Instantiate(i.MeshObject, _parent, false);
                instance.SetActive(false);
                ToolsSettings setting =
                    new ToolsSettings()
                    {
                        Name = i.Name,
                        ObjectMesh = instance,
                        Draw = i.Draw,
                        Use = i.Use,
                        DelayDamage = i.DelayDamage
                    };
                _tools.Add(setting);
            }
            _animator.Play("Idle");
        }

        #endregion

        #region Methods

        public void ShowBoatArms(bool show)
        {
            _arms.SetActive(!show);
            _boatArms.SetActive(show);
        }
        /// <summary>
        ///     Disable hands & remove current tool.
        /// </summary>
        public void Disable()
        {
            IsDrawing = false;
            // Stopping all coroutines cancels any CompleteAction still waiting, so its callbacks
            // never run after Disable.
            StopAllCoroutines();
            if (_animator != null)
            {
                _animator.Play("Idle");
            }
            if (_current != null && _current.ObjectMesh != null)
            {
                _current.ObjectMesh.SetActive(false);
                _current = null;
            }
        }

        /// <summary>
        ///     Draw current tool without callback.
        /// </summary>
        public void Draw(string uid) =>
            Draw(ThingUse.None, uid);

        public void Draw(ThingUse use, string uid)
        {
            // While a tool is drawn, further Draw calls are ignored. Disable must clear IsDrawing
            // before a different tool can be drawn.
            if (!IsDrawing)
            {
                // The loop does not stop at the first match, so if several tools share a name, the
                // last one wins.
                foreach (ToolsSettings i in _tools)
                {
                    if (i.Name == uid)
                    {
                        _current = i;
                    }
                }
                // If the name matches nothing and no tool is current, nothing is shown and
                // IsDrawing stays false.
                if (_current == null)
                {
                    return;
                }
                _current.ObjectMesh.SetActive(true);
                IsDrawing = true;
                _animator.Play(_current.Draw);
                Delay = _animator[_current.Draw].length * 2f /
                        _animator[_current.Draw].speed;
            }
        }

        public bool Use(ThingUse use, Action action, Action actionStart = null)
        {
            // During the cooldown this returns true, so callers treat the use as handled even
            // though nothing plays. It returns false only when no tool is drawn.
            if (Time.time < _nextTime)
            {
                return true;
            }
            if (_current == null)
            {
                return false;
            }
            _animator.Play(_current.Use);
            Delay = _animator[_current.Use].length * 2f /
                    _animator[_current.Use].speed;
            _nextTime = Time.time + Delay;
            float delayDamage = _current.DelayDamage;
            // For Hook and MetalHook, show is false, so the tool mesh is hidden when the wait
            // ends. Every other use keeps the mesh visible.
            bool show = use != ThingUse.Hook &&
                      use != ThingUse.MetalHook;
            if (use == ThingUse.FishingRod)
            {
                // The fishing rod waits half its use clip instead of the tool's DelayDamage: a 1.2
                // s clip fires the callback after 0.6 s.
                StartCoroutine(CompleteAction(action,
                    _animator[_current.Use].length / 2,
                    true, actionStart));
            }
            else
            {
                StartCoroutine(CompleteAction(action, delayDamage,
                    show, actionStart));
            }
            return true;
        }

        public void UseWeapon(string uid, Action action,
                             Action actionStart = null)
        {
            if (Time.time < _nextTime)
            {
                return;
            }
            // If no tool is current, the named tool is selected and drawn first, so the attack
            // below has a tool to play.
            if (_current == null)
            {
                foreach (ToolsSettings i in _tools)
                {
                    if (i.Name == uid)
                    {
                        _current = i;
                    }
                }
                Draw(uid);
            }
            UseWeapon(action, actionStart);
        }

        public void UseWeapon(Action action,
                             Action actionStart)
        {
            if (Time.time < _nextTime)
            {
                return;
            }
            if (_current == null)
            {
                return;
            }
            // Any tool whose name contains "Hook" plays the shared Attack_Tools clip, and Delay is
            // measured from that clip.
            string nameAnimation = _current.Name.Contains("Hook")
                ? "Attack_Tools" : _current.Use;
            _animator.Play(nameAnimation);
            Delay = _animator[nameAnimation].length * 2 /
                    _animator[nameAnimation].speed;
            _nextTime = Time.time + Delay;
            StartCoroutine(CompleteAction(action, _current.DelayDamage,
                true, actionStart));
        }

        /// <summary>
        ///     Waiting moment of using item and launching callback in this time.
        /// </summary>
        /// <param name="action">Callback.</param>
        /// <param name="timeBefore">Time before using item.</param>
        /// <param name="enabled">Flag - enable/disable ObjectMesh after using item.</param>
        private IEnumerator CompleteAction(Action action, float timeBefore,
                                           bool enabled, Action actionStart)
        {
            // The callbacks run only if a tool is drawn when the coroutine starts. After the wait,
            // the mesh is set to the enabled flag only if a tool is still current.
            if (IsDrawing)
            {
                if (actionStart != null)
                {
                    actionStart();
                }
                if (Reload != null)
                {
                    Reload(Delay);
                }
                yield return new WaitForSeconds(timeBefore);
                if (_current != null)
                {
                    _current.ObjectMesh.SetActive(enabled);
                }
                if (action != null)
                {
                    action();
                }
            }
            yield break;
        }
        public LongrangeShooter GetShooter()
        {
            if (_current == null)
            {
                return null;
            }
            LongrangeShooter shooter =
                Current.GetComponent<LongrangeShooter>();
            // The container injects the shooter's dependencies on every call before it is
            // returned.
            _di.Inject(shooter);
            return shooter;
        }
        #endregion
    }
}
