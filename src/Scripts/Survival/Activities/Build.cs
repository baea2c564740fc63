/*
 * Places player-built constructions from a crafted stack. A craft-building signal arms the
 * activity with the item, its quantity and the caller's build, cancel and has-child callbacks.
 * While armed, Step moves the preview to the spot the camera looks at. Each hammer swing ends in
 * Release, which tries to accept the preview, runs the build callback, records analytics and
 * statistics, saves the player and lowers the count by one. The activity disarms when the count
 * reaches zero, when the preview is refused, or when the signal brings an empty cell.
 */
using System;
using Construct.Model;
using Construct.Replace.Signals;
using Statistics.Signals;
using Survival.Interfaces;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Survival.Controllers;
using Garmerix;
using Other;
using Survival.Drawers;
using Containers.Controllers;
using Containers.Models;

namespace Survival.Activities
{
    public class Build : AudioActivity, IActivityNonThing
    {
        private string _icon = string.Empty;

        private readonly Constructions _constructions;
        private readonly BuilderPreviewManager _preview;

        private readonly ArmsDrawer _arms;
        private readonly StackContainer _container;
        private readonly HorizontalPlane _plane;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly Transform _transform;
        private readonly ResetBuilding _onResetBuilding;
        private readonly PlayerManager _playerManager;
        private readonly Coordinates _coordinates;
        private readonly PlayerLookAt _lookAt;
        private readonly LockInput _lockInput;
        private readonly Stations _stations;
        private readonly ReplaceSignals _replaceSignals;
        private readonly AnalyticsRaft _analyticsRaft;

        private Construction _construction;
        /// <summary>
        /// Set from the craft signal; when not null, Release calls it instead of building anything.
        /// </summary>
        private Action _onHasChild;

        private Action _onBuild = () => {};
        private Action _onCancel = () => {};

        /// <summary>
        /// Units of the selected item still to place; each accepted placement lowers it by one.
        /// </summary>
        private int _buildCount;
        private Item _selected;

        private bool _isCheck;
        private bool _isUse;

        public Build(StackContainer container, Constructions constructions, BuilderPreviewManager preview, ArmsDrawer arms, Survival.Signals.Swimming onSwimming, HorizontalPlane plane, StatisticsAdd statisticsAdd, PlayerLookAt lookAt, LockInput lockInput, Stations stations, ResetBuilding onResetBuilding, PlayerManager playerManager, AudioPlayer audioPlayer, CraftBuilding craftBuilding, ReplaceSignals replaceSignals, ArmsData armsData, AnalyticsRaft analyticsRaft) : base(armsData, audioPlayer)
        {

            _container = container;
            _constructions = constructions;
            _preview = preview;

            _arms = arms;
            _plane = plane;
            _statisticsAdd = statisticsAdd;
            _lookAt = lookAt;
            _lockInput = lockInput;
            _stations = stations;
            _onResetBuilding = onResetBuilding;
            _playerManager = playerManager;
            _replaceSignals = replaceSignals;
            _analyticsRaft = analyticsRaft;

            // Camera.main is read once here, so every cast and distance check uses the camera that
            // was main at construction.
            _transform = Camera.main.transform;
            // Only the start of swimming hides the preview; leaving the water does nothing here,
            // and the next successful cast in Step shows it again.
            onSwimming.Listen((bool b) =>
            {
                if (b)
                {
                    _preview.Hide();
                }
            });
            craftBuilding.Listen(OnCraftBuilding);
        }

        public ThingUse Type => ThingUse.NonThing;
        public string Icon { get; private set; }
        public int Priority => 100;

        /// <summary>
        /// Measures the distance horizontally by giving the camera position the hit's height. For
        /// example, a camera at (0,5,0) hitting (3,1,4) compares (0,1,0) with the hit, a distance
        /// of 5, which is over the limit of 4, so the preview hides. When the cast misses, the
        /// preview is left as it was.
        /// </summary>
        void SelectPlace()
        {
            _construction = _constructions.Find(_selected.OnBuild.Element);

            Vector3 pos = _transform.position;
            if (_plane.Cast(_transform.position, _transform.rotation, out Vector3 res))
            {
                pos.y = res.y;
                float distance = Vector3.Distance(pos, res);
                if (distance > 4f)
                {
                    _preview.Hide();
                    return;
                }
                _preview.Show(_transform.position, res, _construction, out _icon, out _isCheck);
                Icon = _icon;
            }
        }

        /// <summary>
        /// The item argument is not used; the hammer is drawn, and Release becomes the arms
        /// drawer's completion callback.
        /// </summary>
        public void Act(Item item = null)
        {
            _arms.Draw("Hammer");
            _arms.Use(Type, Release);
        }
        
        public bool IsUse() => _isUse;

        /// <summary>
        /// Goes through the same path as a finished swing, so while armed with units left it still
        /// tries to accept the current preview.
        /// </summary>
        public void Disable()
        {
            Release();
        }

        public void Release()
        {
            if (!_isUse) return;
            // A has-child callback takes over the whole swing: nothing is accepted and the count
            // is unchanged.
            if (_onHasChild != null)
            {
                _onHasChild();
                return;
            }
            if (_buildCount > 0)
            {
                // A refused preview cancels the whole run, even with units left: the stack is
                // deselected, the reset signal fires, the cancel callback runs and the activity
                // disarms.
                if (!_preview.Accept())
                {
                    _container.Deselect();
                    _onResetBuilding.Fire();

                    _onCancel();
                    ResetActions();
                    return;
                }

                _onBuild();

                UpdateAudioData("Hammer");
                PlayRandomActionAudio();

                // Without a selected item the count is not lowered and no analytics run.
                if (_selected == null) return;

                bool isStation = _selected.Uid.Uid == "Bonfire" ||
                                 _stations.List.FindIndex(s => s.Uid == _selected.Uid.Uid) != -1;
                // Outside sandbox mode a built station locks input for 0.8 seconds and turns the
                // view to a point just below camera height above the station.
                if (!Save.SaveGameManager.SandboxEnabled && isStation)
                {
                    Vector3 stationPos = _preview.View.transform.position;
                    Vector3 pivot = new Vector3(stationPos.x, _transform.position.y - 0.1f, stationPos.z);
                    float duration = 0.8f;

                    _lockInput.Fire(duration);
                    _lookAt.Fire(pivot, duration);
                }

                _analyticsRaft.BuildConstruction(_selected.Uid.Uid);
                _playerManager.Save();

                if (isStation)
                {
                    _statisticsAdd.Fire("build.station", 1);
                }

                // For example, a cell with quantity 3 allows three placements. After the first
                // two, _isUse stays true, so Step keeps previewing; the third brings the count to
                // 0 and disarms.
                _buildCount--;
                if (_buildCount == 0)
                {
                    ResetActions();
                }
            }
            else
            {
                ResetActions();
            }
        }

        /// <summary>
        /// The callbacks are replaced on every signal, empty ones included.
        /// </summary>
        private void OnCraftBuilding(Cell cell, Action onBuild, Action onCancel, Action onHasChild)
        {
            _onBuild = onBuild;
            _onCancel = onCancel;
            _onHasChild = onHasChild;
            // A missing cell, a cell without a thing or a non-positive quantity disarms the
            // activity and hides the preview.
            if (cell == null || cell.Thing == null || cell.Quantity <= 0)
            {
                _buildCount = 0;
                _isUse = false;
                _arms.Disable();
                _selected = null;
                _preview.Hide();
            }
            else
            {
                _selected = cell.Thing;
                _buildCount = cell.Quantity;

                _isUse = true;

                _arms.Disable();
                _arms.Draw("Hammer");
            }
        }

        /// <summary>
        /// Disarms without hiding the preview or clearing the selection, and fires the replace
        /// reset signal.
        /// </summary>
        void ResetActions()
        {
            _arms.Disable();
            _isUse = false;
            _replaceSignals.ResetReplace.Fire();
        }

        public bool Check() => _isUse;
        
        public void Step()
        {
            if (!_isUse) return;
            SelectPlace();
        }
    }
}
