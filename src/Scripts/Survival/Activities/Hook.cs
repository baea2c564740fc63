/*
 * Runs the hook activity, which becomes a melee weapon during a shark attack or while the player
 * is on an island. A press starts one coroutine that charges the throw, throws through the arms
 * drawer, waits for the drawer to report a collision, then reels in and passes what the hook took
 * to the pickables manager. The state field is shared between that coroutine and the drawer
 * callbacks, which change it from outside. A miss, Disable or entering the water stops the
 * coroutine and resets the state to None.
 */
using System.Collections;
using Construct.Replace;
using DamageSystem;
using Acme.Utils;
using Installers;
using Observer;
using Observer.Models;
using Survival.Controllers;
using Survival.Drawers;
using Survival.Signals;
using Survival.Weapon.Models;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Other;
using Survival.Models;
using Index = Survival.Activities.Index;
using Acme.Gui.Signals;
using Statistics.Signals;
using Zenject;
using Containers.Controllers;

namespace Survival.Activities
{
    public class Hook : Weapon
    {
    /// <summary>
    /// Drop: charging; DropDone: thrown, not yet hit; Collide: hit reported; Pull and DoPull
    /// alternate while reeling in; PullDone: reeled in.
    /// </summary>
    private enum  State
    {
            None,
            Drop,
            DropDone,
            Collide,
            Pull,
            DoPull,
            PullDone
    }

    private readonly HookDrawer _hook;
    private readonly PickablesManager _pickables;
    private readonly StatisticsAdd _statisticsAdd;
    private readonly UnityHelper _unityHelper;
    private readonly AudioPlayer _audioPlayer;
    /// <summary>
    /// Registered with the observer manager by ref in the constructor; a throw only starts while
    /// its value is None.
    /// </summary>
    private Observable<ReplaceCondition> _conditionObserver = new Observable<ReplaceCondition>("ReplaceCondition", true);

    private State _state = State.None;

    private float _percent;

    private bool _isSwim;
    private Coroutine _routine;


        private bool _defence;
        private bool _isPlayerOnIsland;

        public Hook(HookDrawer hook, PickablesManager pickables, ArmsDrawer arms, Survival.Signals.Swimming onSwimming, ArmsData armsData, AudioPlayer audioPlayer, StatisticsAdd statisticsAdd, UnityHelper unityHelper, DamageManager damageManager, SharkAttacked sharkAttacked, GameTimer gameTimer, ObserverManager observerManager, EndGameTimer endGameTimer, WeaponModels weaponModels, PlayerOnIsland playerOnIsland, [Inject(Id = "Belt")] StackContainer belt) : base(armsData, audioPlayer, weaponModels, damageManager, arms, gameTimer, endGameTimer, belt)
    {
            _hook = hook;
            _pickables = pickables;
            _statisticsAdd = statisticsAdd;
            _unityHelper = unityHelper;
            observerManager.RegisterObservable(ref _conditionObserver);

            _hook.Listen(OnCollide, OnMissEvent);

            onSwimming.Listen(OnSwimming);
            sharkAttacked.Listen(OnDefence);
            playerOnIsland.Listen(OnPlayerOnIsland);
    }

    public override ThingUse Type => ThingUse.Hook;

    public override void Act(Item item = null)
    {
            if (_isSwim) return;
            if (IsWeapon())
            {
                Hit(item);
                return;
            }

            if (item != null)
            {
                UpdateAudioData(item.Uid.Uid);
                _useItem = item.Uid.Uid;
            }
            
            Press();
        }

        void Press()
        {
            _isUse = true;
            // A press while the hook is out with no hit yet pulls it back as a miss. With the
            // routine cleared, the same press then falls through to start a new throw.
            if (_state == State.DropDone)
            {
                OnMiss();
            }
            // Only one routine runs at a time; other presses during a throw or pull are ignored.
            if (_routine != null) return;
            if (_conditionObserver.Value != ReplaceCondition.None) return;
            _routine = _unityHelper.StartRoutine(DoAction());
        }

        IEnumerator DoAction()
        {
            if (_conditionObserver.Value != ReplaceCondition.None)
            {
                yield break;
            }
            _percent = 0;
            // The first frame moves None to Drop and starts the press; each frame then stores the
            // drawer's Press value until it reaches 0.99.
            while (_percent < 0.99f)
            {
                if (_state == State.None)
                {
                    _state = State.Drop;
                    _hook.PressStart();
                }

                _percent = _hook.Press();
                yield return 0;
            }

            // Turns Drop into DropDone and throws; if the arms drawer refuses, the throw counts as
            // a miss.
            Release();
            
            // Waits for OnCollide: Collide becomes Pull on one frame and DoPull on the next, and
            // each step restarts the press. A miss ends the routine through DisableHook.
            while (_state != State.DoPull)
            {
                if (_state == State.Collide)
                {
                    _state = State.Pull;
                    _hook.PressStart();
                }
                else if (_state == State.Pull)
                {
                    _state = State.DoPull;
                    _hook.PressStart();
                }
                
                yield return 0;
            }

            // DoPull with a positive percent stops the press and falls back to Pull.
            Release();
            yield return 0;
            
            // Pull goes back to DoPull. Once Press reports 0.1 or less, the catch is taken and the
            // hook is disabled, and PullDone lets Release settle the state in None.
            while (_percent > 0.1f)
            {
                if (_state == State.Pull)
                {
                    _state = State.DoPull;
                    _hook.PressStart();
                }

                _percent = _hook.Press();
                if (_state == State.DoPull && _percent <= 0.1f)
                {
                    Take();
                    PlayRandomOutAudio();
                    
                    DisableHook();
                    
                    _state = State.PullDone;
                    Release();
                }

                yield return 0;
            }
            
            _routine = null;
        }
        
        /// <summary>
        /// Each taken uid goes to the pickables manager with analytics and adds one to the
        /// collected statistic.
        /// </summary>
        private void Take()
        {
            string[] pickables = _hook.Take();
            if (pickables.Length == 0) return;
          
            foreach (var pickable in pickables)
            {
                _pickables.TakeWithAnalytics(pickable);
                _statisticsAdd.Fire("container.collected.any");
            }  
        }

        private void OnCollide(double distance)
        {
            _state = State.Collide;
            PlayRandomActionAudio();
            _statisticsAdd.Fire("hook.dropDistance", distance );
        }

        private void OnMissEvent()
        {
            OnMiss();
        }

        /// <summary>
        /// The drawer's Take result is dropped here, so whatever was on the hook is not given to
        /// the player.
        /// </summary>
        private void OnMiss()
        {
            _state = State.None;
            DisableHook();
            _hook.Take();
        }

        public override void Disable()
        {
            base.Disable();
            OnMiss();
            _isUse = false;
        }

        /// <summary>
        /// Only entering the water resets the hook; leaving it just clears the flag.
        /// </summary>
        private void OnSwimming(bool isSwim)
        {
        
            _isSwim = isSwim;
            if (_isSwim)
            {
                HookDefault();
            }
        }
        private void HookDefault()
        {
            _hook.Take();
            _state = State.None;
            _hook.HookDefaulState();
            DisableHook();
        }
        /// <summary>
        /// Clearing _routine is what lets the next Press start a new throw.
        /// </summary>
        void DisableHook()
        {
            if (_routine != null)
            {
                _unityHelper.StopRoutine(_routine);
                _routine = null;
            }
            _armsDrawer.Disable();
            _isUse = false;
        }

        void Release()
        {
            if (_state != State.None)
            {
                if (_state == State.Drop)
                {
                    _state = State.DropDone;
                    PlayRandomInAudio();
                    if (!_armsDrawer.Use(Type, _hook.Drop))
                    {
                        OnMiss();
                    }
                }
                else if (_state == State.DoPull && _percent > 0)
                {
                    _hook.StopPress();
                    _state = State.Pull;
                }
                else if (_state == State.PullDone && _percent <= 0.1f)
                {
                    _state = State.None;
                    _isUse = false;
                    _hook.StopPress();
                }
            }
        }

        private bool IsWeapon()
        {
            return _defence || _isPlayerOnIsland;
        }
        private void OnPlayerOnIsland(bool state, Index arg2)
        {
            _isPlayerOnIsland = state;
        }
        private void OnDefence(bool attacked)
        {
            _defence = attacked;
        }
    }
}
