/*
 * Runs the fishing-rod activity, which becomes a melee weapon while a shark attack is on or the
 * player stands on an island. A press casts the line through the arms drawer, and the fishing
 * drawer then reports a collision or a miss. After a collision the next press goes to the HUD
 * bobber, whose click callback ends the catch and, on success, grants random fishing trophies. A
 * swim change, a miss or Disable brings the state back to None.
 */
using DamageSystem;
using DropContainers01;
using DropContainers01.Resource;
using Acme.Utils;
using Survival.Drawers;
using Installers;
using Survival.Signals;
using Survival.Weapon.Models;
using Survival.Windows;
using Survival.Windows.Panels;
using Things.Enums;
using UnityEngine;
using Other;
using Survival.Models;
using Index = Survival.Activities.Index;
using Acme.Gui.Signals;
using Things.Models;
using Statistics.Signals;
using Containers.Controllers;
using Zenject;

namespace Survival.Activities
{
    public class Fishing : Weapon
    {
        /// <summary>
        /// None: idle; Action: cast in progress; Collide: the line has hit and presses go to the
        /// bobber.
        /// </summary>
        private State _state;

        private readonly FishingDrawer _fishing;
        private readonly StackContainer _container;
        private readonly ArmsDrawer _arms;
        private readonly Survival.Signals.Swimming _onSwimming;
        private readonly HudFishingBobber _bobber;
        private readonly EventMessage _eventMessage;
        private readonly AddItem _addItem;
        private readonly DropContainers _dropContainers;
        private readonly StatisticsInc _statisticsInc;
        private readonly StackContainer _belt;

        private float timer;
        private bool _isSwim;

        private bool _defence;
        private bool _isPlayerOnIsland;

        private enum State
        {
            None,
            Action,
            Collide
        }

        public Fishing(
            FishingDrawer fishing, StackContainer container, ArmsDrawer arms, Survival.Signals.Swimming onSwimming,
            ArmsData armsData, AudioPlayer audioPlayer, HudFishingBobber bobber, EventMessage eventMessage, StatisticsInc statisticsInc, AddItem addItem, DropContainers dropContainers, WeaponModels weaponModels, DamageManager damageManager, GameTimer gameTimer, EndGameTimer endGameTimer, SharkAttacked sharkAttacked, PlayerOnIsland playerOnIsland, [Inject(Id = "Belt")] StackContainer belt) : base(armsData, audioPlayer, weaponModels, damageManager, arms, gameTimer, endGameTimer, belt)
        {
            _fishing = fishing;
            _container = container;
            _arms = arms;
            _onSwimming = onSwimming;
            _bobber = bobber;
            _eventMessage = eventMessage;
            _addItem = addItem;
            _dropContainers = dropContainers;
            _belt = belt;
            _statisticsInc = statisticsInc;
            
            // The bobber drives the end of a catch: a click calls Take with its result, and the
            // catch callback sets _isUse directly.
            _bobber.OnClickAction += Take;
            _bobber.OnCatchAction += Catch;

            _onSwimming.Listen(OnSwimming);
            sharkAttacked.Listen(OnDefence);
            playerOnIsland.Listen(OnPlayerOnIsland);
        }

        public override ThingUse Type => ThingUse.FishingRod;

        /// <summary>
        /// Runs on any swim change, into or out of the water, so a cast in progress is always
        /// dropped.
        /// </summary>
        private void OnSwimming(bool isSwim)
        {
            _isSwim = isSwim;
            _state = State.None;
            
            _arms.Disable();
            _fishing.Disable();
            _isUse = false;
        }

        public override void Disable()
        {
            base.Disable();

            _state = State.None;
            if (_fishing != null) _fishing.Disable();
            if (_bobber != null) _bobber.Deactivate();
            _arms.Disable();
            _isUse = false;
        }
        
        /// <summary>
        /// Nothing happens while swimming; in weapon mode the rod strikes through the base class
        /// instead of casting.
        /// </summary>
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
                _useItem = item.Uid.Uid;
            }
            
            Press();
        }

        void Press()
        {
            if (_isSwim) return;

            _isUse = true;
            // The collide and miss callbacks are registered again on every press.
            _fishing.Listen(OnCollide, OnMiss);
            switch (_state)
            {
                // A press during Action restarts the cast animation instead of being ignored.
                case State.None:
                case State.Action:
                    _state = State.Action;
                    PlayRandomInAudio();
                    _arms.Use(Type, _fishing.Drop);
                    break;
                case State.Collide:
                    _bobber.Act();
                    break;
            }
        }

        void Catch(bool cond)
        {
            _isUse = cond;
        }

        /// <summary>
        /// The state resets before the prize is granted, so a press right after starts a new cast.
        /// UseItem runs whether or not a fish was caught.
        /// </summary>
        void Take(bool result)
        {
            _state = State.None;
            PlayRandomOutAudio();
            _fishing.Disable();

            if (result == true)
            {
                SuccessFishing();
            }

            _isUse = false;
            UseItem();

        }

        private void OnCollide()
        {
            _state = State.Collide;
            PlayRandomActionAudio();
            _bobber.OnFishing();
        }

        void OnMiss()
        {
            _state = State.None;
            _fishing.Disable();

            // A miss shows a timed event message and clears use.
            _eventMessage.Fire("RodNotEnoughDistance", EventMessageType.Timer);
            _isUse = false;
            
        }

        void SuccessFishing()
        {
            // The statistic rises once per prize entry, not once per unit: a prize of 3 fish adds
            // 3 items but counts 1.
            var items = _dropContainers.GetRandomPrizesFromContainer(TypeDropContainers.FishingTrophies);

            foreach (var item in items)
            {
                _addItem.Fire(item.Item, item.Quantity);
                _statisticsInc.Fire("player.fishCaught");

            }
        }

        /// <summary>
        /// True while a shark attack is on or the player is on an island.
        /// </summary>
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
