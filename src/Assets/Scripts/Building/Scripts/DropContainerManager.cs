/*
 * Keeps one runtime loot model per drop-container GameObject in the scene, opens it when a pickup
 * signal or its map marker asks, and sends the player to the window that matches the container's
 * type. Opening is a chain of steps. Open stores the target in _forOpen, and AutoMove brings the
 * player within 1.5 units if needed. ShowOpening optionally plays the opening animation, then
 * OpenContainer looks the model up again, sets _current and fires the window transition. Destroy
 * and DestroyCurrent later remove the model, its marker and its component. While a replace or
 * craft-building signal is active, Open ignores requests until ResetReplace arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Garmerix;
using Containers.Models;
using Construct.Model;
using Construct.Replace.Signals;
using Markers.Models;
using Markers.Signals;
using LoadLevelManager.Signals;
using LootLockerTypes;
using UnityEngine;
using Zenject;
using DG.Tweening;
using Game.Connectors;
using Other;
using Things.Models;
using Survival.Models;
using Survival.Signals;
using Survival.Views;
using Survival.Windows;
using Installers;

namespace DropContainers01
{
    public class DropContainerManager
    {
        /// <summary>
        /// Maps each scene object to the model that CreateContainer built for it; Dictionary.Add
        /// throws if the same object is registered twice.
        /// </summary>
        private readonly Dictionary<GameObject, Models.Container> _containers = new Dictionary<GameObject, Models.Container>();

        /// <summary>
        /// Keyed by "drops" plus the GameObject's instance ID; only containers created with
        /// withMarker get an entry.
        /// </summary>
        private readonly Dictionary<string, Marker> _markers = new Dictionary<string, Marker>();

        private readonly Transitions _transitions;

        private readonly ScreenStateChange _stateChange;

        private readonly Resource.DropContainers _dropContainers;

        private readonly Things.Models.Items _items;

        private readonly UnloadLevel _unloadLevel;

        private readonly OnPickupDropContainer _onPickupDropContainer;

        private readonly DestroyDropContainer _destroyDropContainer;

        private readonly Movement _movement;

        private readonly AutoMove _autoMove;

        private readonly Opening _opening;

        private readonly AnalyticsRaft _analyticsRaft;

        private readonly ListenMarker _listenMarker;

        private readonly UnlistenMarker _unlistenMarker;

        private readonly ConstructionDestroy _constructionDestroy;

        private readonly ReplaceSignals _replaceSignals;

        /// <summary>
        /// Target of the open chain in progress; ShowOpening and OpenContainer read it when they
        /// run, so a newer Open call replaces the target of a chain still waiting on auto-move or
        /// animation.
        /// </summary>
        private GameObject _forOpen;
        
        /// <summary>
        /// Set by InitReplace and CraftBuilding, cleared by ResetReplace; while true, Open returns
        /// early.
        /// </summary>
        private bool _isReplace;

        /// <summary>
        /// Last opened model; DestroyCurrent destroys whatever this points to.
        /// </summary>
        private Models.Container _current;

        public Models.Container Current => _current;

        /// <summary>
        /// Numbers the first three opened containers of type Open for tutorial analytics (1 to 3);
        /// OnUnloadLevel does not reset it.
        /// </summary>
        private int _currentBoxInTutorial = 1;

        public DropContainerManager(
            Transitions transitions,
            Things.Models.Items items,
            Resource.DropContainers dropContainers,
            UnloadLevel unloadLevel,
            ScreenStateChange stateChange,
            OnPickupDropContainer onPickupDropContainer,
            DestroyDropContainer destroyDropContainer,
            Movement movement,
            AutoMove autoMove,
            Opening opening,
            AnalyticsRaft analyticsRaft,
            ListenMarker listenMarker,
            UnlistenMarker unlistenMarker, 
            ConstructionDestroy constructionDestroy, 
            ReplaceSignals replaceSignals)
        {
            _transitions = transitions;
            _stateChange = stateChange;

            _items = items;
            _dropContainers = dropContainers;
            _unloadLevel = unloadLevel;
            _onPickupDropContainer = onPickupDropContainer;
            _destroyDropContainer = destroyDropContainer;
            _movement = movement;
            _autoMove = autoMove;
            _opening = opening;

            _analyticsRaft = analyticsRaft;
            _listenMarker = listenMarker;
            _unlistenMarker = unlistenMarker;
            _constructionDestroy = constructionDestroy;
            _replaceSignals = replaceSignals;

            // Every handler attached here is detached again in OnUnloadLevel.
            _unloadLevel.Listen(OnUnloadLevel);
            _onPickupDropContainer.Listen(Open);
            _destroyDropContainer.Listen(DestroyCurrent);
            replaceSignals.InitReplace.Listen(OnInit);
            replaceSignals.CraftBuilding.Listen(OnInit);
            replaceSignals.ResetReplace.Listen(OnReset);
        }

        public void Open(DropContainerComponent container)
        {
            if (!container || !container.gameObject)
            {
                Debug.LogError("[DropContainerManager] can't open container == null. Container uid = " + container ?? container.Uid);
                return;
            }

            // Checked before _forOpen is assigned, so a blocked request leaves the previous target
            // untouched.
            if (_isReplace) return;
            
            _forOpen = container.gameObject;
            float magnitude;
            if (!_movement)
            {
                // Without a Movement, 1.5 is used as the squared distance; it is below 2.25, so
                // the container opens without auto-move.
                magnitude = 1.5f;
                Debug.LogError("[DropContainerManager] Movement == null !!! Container uid = " + container ?? container.Uid);
            }
            else
            {
                // The squared distance is compared against 1.5 squared (2.25) to skip a square
                // root; a container 2 units away gives 4, which exceeds 2.25 and triggers
                // auto-move.
                magnitude = (_forOpen.transform.position - _movement.transform.position).sqrMagnitude;
            }

            if (magnitude > 1.5f * 1.5f)
            {
                // ShowOpening is handed to AutoMove as the callback that continues the chain.
                _autoMove.Fire(_forOpen.transform, 1.5f, 0.2f, ShowOpening);
            }
            else
            {
                ShowOpening();
            }
        }
        private void ShowOpening()
        {
            // A target that was never registered, or was removed meanwhile, ends the chain
            // silently.
            if (!_containers.TryGetValue(_forOpen, out var container))
            {
                return;
            }

            if (container.IsOpenAnimation)
            {
                _opening.Run(OpenContainer);
            }
            else
            {
                OpenContainer();
            }
        }

        private void OpenContainer()
        {
            // Looked up again because the opening animation may finish after the container was
            // destroyed or _forOpen changed.
            if (!_containers.TryGetValue(_forOpen, out var container))
            {
                return;
            }

            _current = container;

            // The screen switches to Backpack for every type, including types the switch below
            // does not list, which open no window.
            _stateChange.Fire(ScreenState.Backpack);
            
            // With the counter starting at 1, the first three Open-type boxes send
            // "island.drop.collect.1" through ".3"; later ones send nothing.
            if (_current.TypeDropContainers == TypeDropContainers.Open && _currentBoxInTutorial <= 3)
            {
                _analyticsRaft.OnTutorialEvent("island.drop.collect." + _currentBoxInTutorial);
                _currentBoxInTutorial++;
            }
            
            if (_current.TypeDropContainers == TypeDropContainers.Enemy)
            {
                _analyticsRaft.OnTutorialEvent("island.spider.drop.collect");
            }
            
            // Open, Enemy and the four giftbox types share the "DropContainer" backpack view,
            // Close uses "DropContainerClosed", Close2 opens the army box window and Main passes
            // the model itself to the main box window.
            switch (_current.TypeDropContainers)
            {
                case TypeDropContainers.Enemy:
                case TypeDropContainers.Open:
                case TypeDropContainers.ChristmasGiftbox1:
                case TypeDropContainers.ChristmasGiftbox2:
                case TypeDropContainers.ChristmasGiftbox3:
                case TypeDropContainers.ChristmasGiftbox4:    
                    _transitions.Backpack.Fire("DropContainer");
                    break;
                case TypeDropContainers.Close:
                    _transitions.Backpack.Fire("DropContainerClosed");
                    break;
                case TypeDropContainers.Close2:
                    _transitions.ArmyBox.Fire();
                    break;
                case TypeDropContainers.Main:
                    _transitions.MainBox.Fire(_current);
                    break;
            }
        }

        /// <summary>
        /// Removes the map entry and destroys the whole GameObject regardless of tag, without
        /// touching its marker.
        /// </summary>
        public void FullDestroy(DropContainerComponent dcc)
        {
            if (dcc == null || dcc.gameObject == null)
            {
                return;
            }
            _containers.Remove(dcc.gameObject);
            UnityEngine.Object.Destroy(dcc.gameObject);
        }

        public void Destroy(Models.Container container)
        {
            // Reverse lookup by value, linear in the number of containers; when nothing matches,
            // FirstOrDefault yields a default pair whose Key is null.
            var go = _containers.FirstOrDefault(kvp => kvp.Value == container).Key;
            if (go == null)
            {
                return;
            }

            {
                // The ConstructionDestroy signal fires only for objects that had a marker and
                // carry a ConstructionInstance.
                if (_markers.TryGetValue("drops" + go.GetInstanceID(), out var marker))
                {
                    _unlistenMarker.Fire(marker);
                    _markers.Remove("drops" + go.GetInstanceID());
                    var ci = go.GetComponent<ConstructionInstance>();
                    if (ci != null)
                    {
                        _constructionDestroy.Fire(ci);
                    }
                }
            }
            
            _containers.Remove(go);
            // The DropContainerComponent is always removed, but the GameObject itself is destroyed
            // only when tagged DropContainer or Enemy, so other objects stay in the scene without
            // the component.
            GameObject.Destroy(go.GetComponent<DropContainerComponent>());
            if (go.CompareTag("DropContainer") || go.CompareTag("Enemy"))
            {
                GameObject.Destroy(go);
            }
        }

        /// <summary>
        /// Before any container has been opened _current is null; every registered value is a new
        /// model, so Destroy finds no entry and returns.
        /// </summary>
        public void DestroyCurrent()
        {
            Destroy(_current);
        }

        /// <summary>
        /// Turning the type into Open changes later routing: OpenContainer then shows the
        /// "DropContainer" view and counts it toward the tutorial analytics.
        /// </summary>
        public void Break(Models.Container container)
        {
            container.TypeDropContainers = TypeDropContainers.Open;
        }

        /// <summary>
        /// Создает данные для самого контейнера и его инициализации по uid container'а.
        /// Если на объекте нет DropContainerComponent - пишет ошибку.
        /// </summary>
        public void CreateContainer(GameObject go)
        {
            var cont = go.GetComponent<DropContainerComponent>();
            if (cont == null)
            {
                Debug.LogError("Нет компонента на объекте!");
                return;
            }

            // This path always registers the container without a marker.
            CreateContainer(cont);
        }

        public void CreateContainer(DropContainerComponent cont, bool withMarker = false)
        {
            // Loot is rolled here by GetEntries, once per creation, and stored in the new model.
            var dropContainerModel = _dropContainers.Get(cont);
            var itemList = dropContainerModel.Content.GetEntries();
            var icon = dropContainerModel.Content.Icon;
            var container = new Models.Container(itemList, _items, cont.Uid, icon, dropContainerModel.Name, cont.TypeDropContainers, dropContainerModel.IsAnimation);
            _containers.Add(cont.gameObject, container);
            // The marker is created after registration; its action calls Open with this component.
            if (withMarker)
            {
                CreateMarker(cont);
            }
        }

        public void CreateContainer(DropContainerComponent cont, string specialItemUid, int probalitySpecialItem)
        {
            if (cont == null)
            {
                return;
            }
            
            var dropContainerModel = _dropContainers.Get(cont);
            var itemList = dropContainerModel.Content.GetEntries();
            var icon = dropContainerModel.Content.Icon;
            var container = new Models.Container(itemList, _items, cont.Uid, icon, dropContainerModel.Name, cont.TypeDropContainers, dropContainerModel.IsAnimation);

            // Only Main containers get the extra item, appended as one unit in a new last cell
            // with its probability stored on the model; other types ignore both arguments.
            if (cont.TypeDropContainers == TypeDropContainers.Main)
            {
                var entry = _items.Get(specialItemUid);
                container.ProbalityMainPrize = probalitySpecialItem;
                container.AddItem(entry);
            }

            // Unlike the other overload, this never creates a marker.
            _containers.Add(cont.gameObject, container);
        }

        private void CreateMarker(DropContainerComponent cont)
        {
            // The marker sits 0.75 units above the container; its action goes through Open, so the
            // replace block and distance check still apply.
            var mp = new Marker("drops"+cont.GetInstanceID(), "icon_box", 
                cont.transform.position + Vector3.up * 0.75f, 
                4, Color.white, Color.white, false, true,false, () => Open(cont));
            // Keyed by the GameObject's instance ID to match the lookups in Destroy and Replace.
            _markers.Add("drops"+cont.gameObject.GetInstanceID(), mp);
            _listenMarker.Fire(mp);
        }

        private void OnUnloadLevel()
        {
            // Detaches all six handlers the constructor attached, itself included, so this
            // instance stops reacting to signals after a level unload.
            _containers.Clear();
            _onPickupDropContainer.Unlisten(Open);
            _destroyDropContainer.Unlisten(DestroyCurrent);
            _replaceSignals.InitReplace.Unlisten(OnInit);
            _replaceSignals.CraftBuilding.Unlisten(OnInit);
            _replaceSignals.ResetReplace.Unlisten(OnReset);
            _unloadLevel.Unlisten(OnUnloadLevel);
        }

        /// <summary>
        /// Resolves the three window-open signals once from WindowsController for use in
        /// OpenContainer.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<BackpackManager, string> Backpack;
            public readonly OpenSignal<ArmyBoxOpenManager> ArmyBox;
            public readonly OpenSignal<MainBoxOpenManager, Models.Container> MainBox;

            public Transitions(WindowsController windows)
            {
                Backpack = windows.Window<BackpackManager, string>();
                ArmyBox = windows.Window<ArmyBoxOpenManager>();
                MainBox = windows.Window<MainBoxOpenManager, Models.Container>();
            }
        }

        public void Replace(DropContainerComponent drop)
        {
            // Only containers created with a marker are affected.
            if (_markers.TryGetValue("drops" + drop.gameObject.GetInstanceID(), out var marker))
            {
                // Keeps the marker's height and follows the drop only in x and z.
                marker.Position = new Vector3(drop.transform.position.x, marker.Position.y, drop.transform.position.z);
            }
        }

        /// <summary>
        /// Shared by InitReplace and CraftBuilding, so either signal blocks opening.
        /// </summary>
        private void OnInit()
        {
            _isReplace = true;
        }

        private void OnReset()
        {
            _isReplace = false;
        }
    }
}
