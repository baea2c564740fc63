/*
 * Turns taps on the game view into world actions by raycasting from the main camera through the
 * tap point. OnPointerClick tries targets in a fixed order: build preview within 10 units, station
 * within 3 (outside sandbox), then enemy, pickable item and drop container within 40. The first
 * match fires its signal and ends handling. Replace and craft flags follow the replace signals and
 * block station, enemy and hook actions while building. While the ReplaceCondition observer is in
 * Init, Update raycasts from the aim cursor and highlights the structure hit.
 */
using System;
using System.Collections;
using Acme.Gui.Signals;
using Construct.Replace;
using Construct.Replace.Signals;
using DamageSystem.Interfaces;
using DropContainers01;
using Installers;
using Observer;
using Observer.Interfaces;
using Other.UISupport;
using Save;
using Survival.Components;
using Survival.Signals;
using Survival.Weapon.Models;
using Survival.Windows;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;


namespace Survival.Widgets.UI.Controll {
    public class UIGameWorldRaycast : MonoBehaviour, IPointerClickHandler {
        [Inject]
        private OpenStation _openStation;
        [Inject]
        private PlayerLookAt _lookAt;
        [Inject]
        private AutoMove _autoMove;
        [Inject]
        private DoPickup _doPickup;

        [Inject]
        private OnPickupDropContainer _onPickupDropContainer;

        [Inject]
        private Controllers.FloatingItemsManager.Settings _settings;
        [Inject]
        private Drawers.HookDrawer _hook;

        [Inject]
        private Controllers.MovementController _movementController;
        [Inject]
        private SharkAttacked _sharkAttacked;

        [Inject]
        private ReplaceSignals _replaceSignals;

        [Inject]
        private ObserverManager _observerManager;

        [Inject]
        private HudBeltManager _belt;

        [Inject]
        private PressButton _pressButton;

        [Inject]
        private BuilderPreviewManager _builderPreview;
        

        private Camera _cam;
        private int _layerMaskStation;
        private int _layerMaskReplace;
        private int _layerMaskItem;
        private int _layerMaskDropContainer;
        private int _layerMaskEnemy;
        private RaycastHit _hit;
        /// <summary>
        /// Set by the SharkAttacked signal. While true, an enemy can be approached with a weapon
        /// even off the island.
        /// </summary>
        private bool _sharkAttak;
        private bool _isReplace;
        private bool _isCraft;

        private IObserverLite<ReplaceCondition> _replaceCondition;
        
        private AimCursor _aim;
        
        /// <summary>
        /// Turn durations passed to the look and move signals. DoAction also waits
        /// COMMON_TURN_SPEED plus 0.1 seconds before pressing.
        /// </summary>
        private const float QUICK_TURN_SPEED = 0.1f;
        private const float COMMON_TURN_SPEED = 0.8f;

        private void Awake() {
            _cam = Camera.main;
            _layerMaskStation = LayerMask.GetMask("Station");
            _layerMaskReplace = LayerMask.GetMask("Station", "Foundation", "Barricade", "Wall");
            _layerMaskItem = LayerMask.GetMask("Item");
            _layerMaskDropContainer = LayerMask.GetMask("DropContainer");
            _layerMaskEnemy = LayerMask.GetMask("Enemy");
            // Fetched once by key and read every Update.
            _replaceCondition = _observerManager.GetObserver<ReplaceCondition>("ReplaceCondition");
            _sharkAttacked.Listen(Attaked);
            _replaceSignals.InitReplace.Listen(OnReplaceInit);
            _replaceSignals.CraftBuilding.Listen(OnCraft);
            _replaceSignals.ResetReplace.Listen(OnReset);
        }

        private void Attaked(bool attacked) {
            _sharkAttak = attacked;
        }

        private void Start() {
        }

        private void OnReplaceInit() {
            _isReplace = true;
        }

        private void OnCraft() {
            _isCraft = true;
        }

        private void OnReset() {
            _isReplace = false;
            _isCraft = false;
        }

        private void CanHit() {
            StartCoroutine(DoHit());
        }

        /// <summary>
        /// CanHit is the completion callback given to AutoMove. The Active button is pressed one
        /// frame after it runs.
        /// </summary>
        private IEnumerator DoHit() {
            yield return null;
            _pressButton.Fire(HudControlsManager.TypeButtons.Active);
        }
        
        /// <summary>
        /// Needs a weapon from the belt and either island ground or an active shark attack. Then it
        /// auto-moves within the weapon's range and hits; otherwise the player only turns toward
        /// the enemy.
        /// </summary>
        public void AttackEnemy(IDamageView enemy) {
            if (_isCraft || _isReplace) return;
            var weapon = _belt.PressCellWeapon();
            
            if (weapon != null && (_movementController.IsOnIsland() || _sharkAttak)) {
                _autoMove.Fire(enemy.ViewDamage, weapon.Range, QUICK_TURN_SPEED, CanHit);
            }
            else {
                _lookAt.Fire(enemy.ViewDamage.position, QUICK_TURN_SPEED);
            }
        }

        public void OnPointerClick(PointerEventData eventData) {
            if (_cam == null) return;
            // 225 is 15 pixels squared, so a tap that moved 15 pixels or more is taken as a drag
            // and ignored.
            if ((eventData.pressPosition - eventData.position).sqrMagnitude >= 225F) return;
            var ray = _cam.ScreenPointToRay(eventData.position);
            // No layer mask here: the nearest collider within 10 units counts only if tagged
            // BuildPreview.
            if (Physics.Raycast(ray, out _hit, 10) && _hit.transform.CompareTag("BuildPreview")) {
                _pressButton.Fire(HudControlsManager.TypeButtons.First);
                return;
            }
            // During replace or craft, a station hit ends handling without trying enemies or
            // items.
            if (!SaveGameManager.SandboxEnabled && Physics.Raycast(ray, out _hit, 3, _layerMaskStation)) {
                if (_isReplace || _isCraft) return;
                var station = _hit.transform.GetComponent<UIStationComponent>();
                if (station) {
                    _openStation.Fire(station);
                    return;
                }
            }

            if (Physics.Raycast(ray, out _hit, 40, _layerMaskEnemy)) {
                var enemy = _hit.transform.GetComponent<IDamageView>();
                if (enemy != null) {
                    AttackEnemy(enemy);
                    return;
                }
            }

            if (Physics.Raycast(ray, out _hit, 40, _layerMaskItem)) {
                var item = _hit.transform.GetComponent<Components.PickableComponent>();
                if (item) {
                    // On the island items are picked up directly. Elsewhere only items closer than
                    // 18 units are hooked; farther ones fall through to the drop-container test.
                    if (_movementController.IsOnIsland()) {
                        _doPickup.Fire(item);
                        return;
                    }
                    if (_hit.distance < 18) {
                        HookPickable(item);
                        return;
                    }
                }
            }

            if (Physics.Raycast(ray, out _hit, 40, _layerMaskDropContainer)) {
                var dropContainer = _hit.transform.GetComponent<DropContainerComponent>();
                if (dropContainer) {
                    _onPickupDropContainer.Fire(dropContainer);
                }
            }
        }

        /// <summary>
        /// For items other than TutorialBox and TutorialThatch, it sets the hook drop speed to 1.7
        /// and moves the aim point back by 1.6 times the floating items' speed vector.
        /// </summary>
        public void HookPickable(PickableComponent item) {
            if (_isCraft || _isReplace) return;
            var anchor = item.transform.position;
            if (!item.Uid.Equals("TutorialBox") && (!item || item.Uid != "TutorialThatch")) {
                _hook.DropSpeed = 1.7f;
                anchor -= _settings.Speed * 1.6f;
            }

            // Prefers a selected belt item whose name contains "Hook". Otherwise it tries
            // ChristmasHook, Hook, then MetalHook, stopping at the first press that succeeds. With
            // no hook, nothing happens.
            if (_belt.GetSelectedItem().Contains("Hook"))
            {
                _belt.PressSelected();
                StartCoroutine(DoAction(anchor, COMMON_TURN_SPEED));
            }
            else
            if (_belt.PressOnItem("ChristmasHook") || _belt.PressOnItem("Hook") || _belt.PressOnItem("MetalHook")) {
                StartCoroutine(DoAction(anchor, COMMON_TURN_SPEED));
            }
        }

        /// <summary>
        /// Turns toward the position, waits pauseTime plus 0.1 seconds (0.9 s for
        /// COMMON_TURN_SPEED), then presses the First button.
        /// </summary>
        private IEnumerator DoAction(Vector3 position, float pauseTime) {
            _lookAt.Fire(position, pauseTime);
            yield return new WaitForSeconds(pauseTime + 0.1f);
            _pressButton.Fire(HudControlsManager.TypeButtons.First);
        }

        private void OnDestroy() {
            _sharkAttacked.Unlisten(Attaked);
        }

        private void Update() {
            if (_cam == null) return;

            // The aim cursor is searched for once found, and retried each frame until one exists.
            // A hit fires highlight; a miss fires nothing from here.
            if (_replaceCondition.Value == ReplaceCondition.Init) {
                if (_aim == null) {
                    _aim = FindObjectOfType<global::Other.UISupport.AimCursor>();
                }

                if (_aim == null) return;
                    
                var ray = _cam.ScreenPointToRay(_aim.transform.position);
                if (Physics.Raycast(ray, out _hit, 10, _layerMaskReplace))
                    _replaceSignals.HighLight.Fire(true, _hit.transform.gameObject);
                
            }
        }
    }
}
