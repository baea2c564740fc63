/*
 * Keeps one UI panel per active marker and places each panel on screen on every second late
 * update, using the marker's world position relative to the main camera. OnCreate instantiates and
 * configures a panel and registers it twice: by Uid in _objects and by reference in _markers.
 * OnRemove undoes both. Pause and shark-attack signals hide panels in bulk, though markers with
 * enemy icons stay shown during an attack. Any show or hide that changes a panel's active state
 * raises _needUpdateInterface, and FixedUpdate then fires the interface-tree update after a delay.
 * Bubble markers also keep station data in _data, from which a countdown text and a 0–1 progress
 * value are computed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Utils;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Markers.Models;
using Observer;
using Observer.Interfaces;
using Survival;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Models;
using Survival.GlobalMap.Data;
using Survival.Models;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Input;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Markers
{
    public class UIHudMarkerView : AbstractPanel
    {
        #region Variables

        /// <summary>
        /// Prefab cloned for every marker; its Size also sets the clamping bounds computed in
        /// Start.
        /// </summary>
        [SerializeField] private UIMarkerPanel _marker;

        [Inject] private Movement _movement;
        [Inject] private UiPointer _uiPointer;
        [Inject] private UpdateInterfaceTree _updateInterfaceTree;
        [Inject] private Pause _pause;
        [Inject] private SharkAttacked _sharkAttacked;
        [Inject] private UIHudControlsPanel _controlsPanel;
        [Inject] private EnemyModels _enemyModels;
        
        [Inject] private ObserverManager _observerManager;
        /// <summary>
        /// Taken from the main camera's transform in Start, so distances and facing are measured
        /// from the camera.
        /// </summary>
        private Transform _player;

        private Vector3 _lookDirection;
        private Vector3 _uiDirection;
        private Vector3 _vector3;
        private Vector3 _vector3Max;
        private Vector3 _vector3Min;

        private float _vectorLenght;
        private float _circleRad;
        private float _dot;

        /// <summary>
        /// _update alternates on every LateUpdate so markers are processed on every second call.
        /// _isPause and _isAttack hold the last pause and shark-attack signal values.
        /// </summary>
        private bool _update, _isPause, _isAttack, _needUpdateInterface;

        private Camera _cam;
        private Coroutine _routineWaitUpdate;

        /// <summary>
        /// Counts FixedUpdate calls while an interface update is pending.
        /// </summary>
        private int _delayUpdateInterface;

        private List<Marker> _markers = new List<Marker>();
        private Dictionary<string, UIMarkerPanel> _objects = new Dictionary<string, UIMarkerPanel>();
        /// <summary>
        /// Only Bubble markers get an entry here. NormalTime and GetTimer index it directly, so
        /// they must run only for Bubble markers.
        /// </summary>
        private Dictionary<Marker, Data> _data = new Dictionary<Marker, Data>();
        /// <summary>
        /// Uid of the currently selected marker, or empty; DrawMarker does not change the flash
        /// state of the selected marker.
        /// </summary>
        private string _selectedMarker;
        
        private IObserverLite<Position> _playerPosition;
        
        /// <summary>
        /// Station data entries for one Bubble marker, with durations and timestamps grouped by
        /// key. Recipe's value indexes both arrays, and -1 means no active recipe.
        /// </summary>
        class Data
        {
            public LongEntry[] Durations;
            public LongEntry[] TimeStamps;
            public LongEntry Recipe;
        }
        
        #endregion

        #region Unity Calls

        private void Awake()
        {
            // This observer is read on each update to decide whether Island and Bubble markers are
            // shown.
            _playerPosition = _observerManager.GetObserver<Position>("PlayerPosition");
            
            _pause.Listen(Pause);
            _sharkAttacked.Listen(SharkAttacked);
        }

        private void Start()
        {
            _cam = Camera.main;
            _player = _cam.transform;
            // Bounds come from the pointer's UI position and half the marker's height. Example:
            // pointer at (400, 300) and Size 40 give extent 20, so _vector3Max = (780, 580, 0) and
            // _vector3Min = (20, 20, 0). _circleRad is then the squared distance 380² + 280² =
            // 222800.
            var extent = _marker.Size / 2;
            _vector3Max =  _uiPointer.UiPosition +
                           new Vector3(_uiPointer.UiPosition.x - extent, _uiPointer.UiPosition.y - extent, 0);
            _vector3Min = _uiPointer.UiPosition -
                          new Vector3(_uiPointer.UiPosition.x - extent, _uiPointer.UiPosition.y - extent, 0);
            _circleRad = (_vector3Max - _uiPointer.UiPosition).sqrMagnitude;

            // Sibling index sets draw order among the controls panel's children; later siblings
            // draw on top.
            transform.SetParent(_controlsPanel.transform);
            transform.SetSiblingIndex(2);
        }

        #endregion

        #region Create

        public void OnCreate(Marker marker)
        {
            // Comparing this to null uses Unity's destroyed-object check, so calls that arrive
            // after the view is destroyed are ignored.
            if (this == null || gameObject == null)
                return;
            if (marker == null)
            {
                Debug.LogErrorFormat("[{0}] in OnCreate marker is null", GetType());
                return;
            }

            if (_marker == null)
            {
                Debug.LogErrorFormat("[{0}] _marker == null", GetType());
                return;
            }

            // A marker already present by reference or by Uid is ignored, so the first marker
            // registered under a given Uid wins.
            if (_markers.Contains(marker))
                return;
            if (_objects.ContainsKey(marker.Uid))
                return;

            var objPanel = Instantiate(_marker, transform, false);

            var markerComp = objPanel.transform.GetComponent<InteractableComponentMarker>(); 
            if(markerComp == null)
            {
                Debug.LogErrorFormat("[{0}] can't find InteractableComponentMarker in objPanel {1}",GetType(), objPanel.name);
                return;
            }
            markerComp.SetComponentUid(marker);
            objPanel.SetIcon(marker.Icon);
            objPanel.SetRomb(marker.NewRomb);
            // A pure white icon color is replaced with a fixed Color32 tint on the marker itself,
            // so the marker's stored IconColor changes too.
            if(marker.IconColor == Color.white)
                marker.IconColor = new Color32(191, 191, 191, 255);
            objPanel.SetColor(marker.IconColor, marker.CircleColor);

            // Pulsing markers start selected, and IsAlwaysSelect is copied only for them.
            if (marker.IsPulse)
            {
                markerComp.Select();
                markerComp.IsAlwaysSelect = marker.IsAlwaysSelect;
            }

            var buttonOnClick = objPanel.GetComponent<UISimpleButton>();
            if (buttonOnClick == null)
            {
                Debug.LogErrorFormat("[{0}] can't find UISimpleButton in objPanel {1}",GetType(), objPanel.name);
            }
            else
            {
                // Both callbacks are wired if both are set; the uid variant receives marker.Uid as
                // its argument.
                if(marker.OnClick != null)
                    buttonOnClick.Listen(marker.OnClick);
                if(marker.OnClickWithUID != null)   
                    buttonOnClick.Listen(marker.OnClickWithUID, marker.Uid);
            }

            if (marker.WithArrow)
            {
                // An ArrowSize of 0 falls back to 1, and the arrow is placed at the marker's world
                // position.
                objPanel.CreateArrow(marker.Position, marker.ArrowSize != 0 ? marker.ArrowSize : 1);
            }
            
            // Registration must come before the DisableMarker call below, which looks the panel up
            // by Uid.
            _objects.Add(marker.Uid, objPanel);
            _markers.Add(marker);

            if (marker.MarkerType == Marker.Type.Bubble)
            {
                // The cast needs a StationMarker, and First throws InvalidOperationException when
                // no entry has the recipe key. Durations and timestamps are picked by key
                // substring and keep the station data's order, so one recipe index addresses both
                // arrays.
                var instance = (marker as StationMarker).Instance;
                var durations = instance.Data.Where(le => le.Key.Contains("Duration")).ToArray();
                var stamps = instance.Data.Where(le => le.Key.Contains("Timestamp")).ToArray();
                var recipe = instance.Data.First(le => le.Key.Equals("Recipie"));
                _data[marker] = new Data
                {
                    Durations = durations,
                    TimeStamps = stamps,
                    Recipe = recipe
                };
            }
            
            // A marker created during a pause, or a non-enemy marker created during an attack,
            // starts hidden along with its arrow.
            if (_isPause || (_isAttack && !IsEnemyMarker(marker)))
                DisableMarker(marker.Uid, true);
        }

        public void ChangeMarker(string uid, string newRomb)
        {
            UIMarkerPanel _obj;
            if (!_objects.TryGetValue(uid, out _obj))
                return;
            if (_obj != null)
                _obj.SetRomb(newRomb);
        }

        public void ChangeMarkerColor(string uid, Color color)
        {
            UIMarkerPanel _obj;
            if (!_objects.TryGetValue(uid, out _obj))
                return;
            // The circle color is set to Color.red here, not to the marker's CircleColor.
            if (_obj != null)
                _obj.SetColor(color, Color.red);
        }

        #endregion

        #region Remove

        public void OnRemove(Marker marker)
        {
            // Removal is by reference, so a different Marker object with the same Uid is ignored.
            if (!_markers.Contains(marker))
                return;
            _markers.Remove(marker);
            if (_objects[marker.Uid] == null)
                return;
            // Destroy removes both the panel and any arrow it created.
            _objects[marker.Uid].Destroy();
            _objects.Remove(marker.Uid);
        }

        #endregion

        #region Update

        public void LateUpdate()
        {
            // While paused, panels keep whatever state Pause gave them.
            if (_isPause)
                return;

            // The flag flips before the check, so with its initial value false, calls 1, 3 and 5
            // process markers while calls 2, 4 and 6 return early.
            _update = !_update;
            if (!_update)
                return;
            
            foreach (var marker in _markers)
            {
                // During an attack, non-enemy markers are skipped entirely and keep the hidden
                // state that SharkAttacked gave them.
                if (_isAttack && !IsEnemyMarker(marker))
                    continue;
                // Passing false leaves the arrow's visibility unchanged while the panel is hidden.
                if (marker.Hide)
                {
                    DisableMarker(marker.Uid, false);
                    continue;
                }
                var distance = Vector3.Distance(_player.position, marker.Position);
                // Island markers ignore distance and are drawn only while the player position
                // observer reports Global.
                if (marker.MarkerType == Marker.Type.Island)
                {
                    if (_playerPosition.Value != Position.Global)
                    {
                        DisableMarker(marker.Uid, false);
                        continue;
                    }
                    DrawMarker(marker);
                    continue;
                }
                
                // A non-Less marker appears once the player is farther away than DrawDistance. For
                // example, with DrawDistance 10 it is hidden at 6 units and drawn at 12.
                if (!marker.Less)
                {
                    if (distance < marker.DrawDistance)
                        DisableMarker(marker.Uid, false);
                    else
                        DrawMarker(marker);
                    continue;

                }

                // Beyond DrawDistance, a Less marker is hidden if it is Default. A Bubble is
                // hidden only when the player is not Global or no recipe is active (GetTimer
                // returns a single space). Every other case, including any marker within range, is
                // drawn.
                if (distance > marker.DrawDistance && (marker.MarkerType == Marker.Type.Default ||
                    marker.MarkerType == Marker.Type.Bubble && 
                    (_playerPosition.Value != Position.Global || GetTimer(marker) == " ")))
                {
                    DisableMarker(marker.Uid, false);
                    continue;
                }
               
                DrawMarker(marker);
            }
        }

        private void FixedUpdate()
        {
            if(_needUpdateInterface)
                UpdateInterface();
        }

        private void UpdateInterface()
        {
            // The counter advances only on FixedUpdate calls while an update is pending. The tree
            // update fires on the 50th such call, and then both the counter and the flag reset.
            _delayUpdateInterface++;
            if (_delayUpdateInterface < 50)
                return;
            _delayUpdateInterface = 0;
            _needUpdateInterface = false;
            _updateInterfaceTree.Fire();
        }

        #endregion

        private bool IsEnemyMarker(Marker marker)
        {
            // Enemy markers are recognized by an icon name equal to some enemy model's MarkerIcon;
            // an empty icon never matches.
            if (string.IsNullOrEmpty(marker.Icon))
                return false;
            foreach (var enemy in _enemyModels.GetAll())
            {
                if (marker.Icon == enemy.MarkerIcon)
                    return true;
            }
            return false;
        }

        #region Listen

        private void Pause(bool pause)
        {
            // Pause signals are ignored during an attack, so _isPause keeps its previous value
            // until the attack ends.
            if(_isAttack)
                return;
            _isPause = pause;
            foreach (var marker in _markers)
            {
                // Unpausing redraws every marker. DrawMarker applies the facing and always-visible
                // rules but not distance or Hide, which the next processed LateUpdate reapplies.
                if (pause)
                    DisableMarker(marker.Uid, true);
                else
                    DrawMarker(marker);
            }
        }

        /// <summary>
        /// Ending an attack redraws every marker directly; LateUpdate then reapplies the distance
        /// and Hide rules unless paused.
        /// </summary>
        private void SharkAttacked(bool isAttack)
        {
            _isAttack = isAttack;
            Debug.Log("SharkAtttack = "+ isAttack);
            foreach (var marker in _markers)
            {
                if (_isAttack)
                {
                    if(!IsEnemyMarker(marker))
                        DisableMarker(marker.Uid, true);
                }
                else
                    DrawMarker(marker);
            }
        }

        #endregion

        #region Hide/show

        private void DisableMarker(string uid, bool withArrow)
        {
            // The indexer throws KeyNotFoundException for an unknown uid, so callers pass only
            // registered uids. _needUpdateInterface is raised only when the active state actually
            // changes.
            var _obj = _objects[uid];
            if (_obj == null)
                return;
            if (_obj.gameObject.activeSelf)
            {
                _obj.Deactivate();
                _needUpdateInterface = true;
            }
            if (withArrow)
                _obj.ShowArrow(false);
        }

        private void DrawMarker(Marker marker)
        {
            if (marker == null)
                return;
            var _obj = _objects[marker.Uid];
            if (_obj == null)
                return;
            if (_player == null)
                return;
            
            // The arrow is shown on every draw, even when the panel itself ends up hidden because
            // the target is behind the camera.
            _obj.ShowArrow(true);
            
            _vector3 = _uiPointer.WorldToScreenPoint(marker.Position);
            _lookDirection = marker.Position - _player.position;
            // A positive dot product between the camera's forward vector and the normalized
            // direction to the marker means the marker is in front of the camera; zero or negative
            // counts as behind.
            _dot = Vector3.Dot(_player.forward, _lookDirection.normalized);
            if (_dot > 0)
            {
                if(!_obj.gameObject.activeSelf)
                {
                    _obj.Activate();
                    _needUpdateInterface = true;
                }
                    
                _obj.SetPosition(_vector3);
                // A Scale of exactly 1 leaves the panel's current scale untouched.
                if(marker.Scale != 1)
                    _obj.Scale(marker.Scale);
                
                if (marker.MarkerType == Marker.Type.Bubble)
                {
                    // An empty timer means the countdown reached zero and turns flashing on; the
                    // selected marker keeps its current flash state.
                    var timer = GetTimer(marker);

                    if (marker.Uid != _selectedMarker)
                    {
                        _objects[marker.Uid].DoFlash(timer.Equals(string.Empty));
                    }
                    _obj.SetTimer(timer, NormalTime(marker));
                }
            }
            else
            {
                if (marker.IsAlwaysVisible)
                {
                    // For a marker behind the camera, the projected offset from the pointer is
                    // mirrored and pushed outward. If its squared length is within _circleRad, it
                    // is multiplied by _circleRad divided by that squared length, otherwise by 1,
                    // and the result is clamped. Example: _circleRad 100 and offset (3, 4),
                    // squared length 25, give factor 4, so the panel goes to pointer − (12, 16).
                    _uiDirection = _vector3 - _uiPointer.UiPosition;
                    _uiDirection.z = 0;
                    _vectorLenght = _uiDirection.sqrMagnitude <= _circleRad ? _circleRad / _uiDirection.sqrMagnitude : 1;
                    _vector3 = _uiPointer.UiPosition - _uiDirection * _vectorLenght;
                    _vector3 = UiPointer.ClampVector(_vector3, _vector3Min, _vector3Max);
                    if(!_obj.gameObject.activeSelf)
                    {
                        _obj.Activate();
                        _needUpdateInterface = true;
                    }
                        
                    _obj.SetPosition(_vector3);
                    
                    if (marker.MarkerType == Marker.Type.Bubble)
                    {
                        var timer = GetTimer(marker);

                        if (marker.Uid != _selectedMarker)
                        {
                            _objects[marker.Uid].DoFlash(timer.Equals(string.Empty));
                        }
                        _objects[marker.Uid].SetTimer(timer, NormalTime(marker));
                    }
                    
                    return;
                }
                
                // When the marker is behind the camera and not always visible, the panel is hidden
                // but its arrow stays shown.
                if (_obj.gameObject.activeSelf)
                {
                    _obj.Deactivate();
                    _needUpdateInterface = true;
                }
            }
        }

        private float NormalTime(Marker marker)
        {
            // Progress is elapsed ticks divided by duration, capped at 1. For example, duration
            // 1000 and a timestamp 250 ticks before now give 0.25, and anything past 1000 ticks
            // gives 1. A recipe value of -1 gives 0.
            var recipeIndex = _data[marker].Recipe.Value;
            if (recipeIndex == -1)
                return 0;
            var duration = _data[marker].Durations[recipeIndex].Value;
            var timestamp = _data[marker].TimeStamps[recipeIndex].Value;
            var time = (float)(DateTime.Now.Ticks - timestamp) / duration;
            return time <= 1 ? time : 1;
        }

        private string GetTimer(Marker marker)
        {
            // A single space means no active recipe, and LateUpdate tests for it. An out-of-range
            // index is reset to -1 in the shared entry and treated the same way. Otherwise the
            // remaining time is duration minus the elapsed ticks.
            var recipeIndex = _data[marker].Recipe.Value;
            if (recipeIndex == -1)
                return " ";
            if (recipeIndex >= _data[marker].Durations.Length || recipeIndex < 0)
            {
                _data[marker].Recipe.Value = -1;
                return " ";
            }

            var duration = _data[marker].Durations[recipeIndex].Value;
            var timestamp = _data[marker].TimeStamps[recipeIndex].Value;
            var time = duration - (DateTime.Now.Ticks - timestamp);
            return Timer(time);
        }

        private string Timer(long time)
        {
            // Remaining time at or below zero yields an empty string, which DrawMarker reads as
            // finished and flashes.
            if (time <= 0)
                return string.Empty;
            return TimeUtil.GetHMSFromSecons(time);
        }

        public void SelectMarker(string marker, bool select)
        {
            // Resolves the text to the first registered Uid that contains it; with no match the
            // selection is cleared.
            _selectedMarker = FindMarker(marker);
            
            if (string.IsNullOrEmpty(_selectedMarker))
            {
                _selectedMarker = string.Empty;
                return;
            }

            if (_objects[_selectedMarker] == null)
                return;
            
            var markerInterface = _objects[_selectedMarker].GetComponent<InteractableComponentMarker>();
            
            if (markerInterface == null)
                return;
        
            if (select)
            {
                markerInterface.IsSelect = true;
                markerInterface.Select();
            }
            else
            {
                // Deselecting also clears IsAlwaysSelect, so a pulsing marker stops staying
                // selected.
                markerInterface.IsSelect = false;
                markerInterface.IsAlwaysSelect = false;
                markerInterface.Deselect();
                _selectedMarker = string.Empty;
            }
        }

        private string FindMarker(string marker)
        {
            if(marker == null)
                return string.Empty;
           
            // When several Uids contain the text, dictionary enumeration order decides which one
            // is returned.
            foreach (var key in _objects.Keys)
            {
                if (key == null)
                    continue;
                if (key.Contains(marker))
                    return key;
            }
            return string.Empty;
        }

        #endregion

        private void OnDestroy()
        {
            // Only the pause unsubscription is guarded by Contains; the shark-attack
            // unsubscription runs unconditionally.
            if(_pause.Contains(Pause))
                _pause.Unlisten(Pause);
            _sharkAttacked.Unlisten(SharkAttacked);
        }
    }
}
