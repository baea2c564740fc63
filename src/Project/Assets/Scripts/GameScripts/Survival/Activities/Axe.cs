/*
 * Axe activity that hits like a normal weapon while the player is on an island or a shark attack
 * is flagged, and otherwise demolishes constructions. Demolition raycasts from the screen centre
 * against building layers, finds the piece under a BuildFoundation parent, and removes it on the
 * third consecutive hit, refunding half of each recipe ingredient rounded up. The island and
 * attack flags are kept current by signal listeners registered in the constructor.
 */
using System.Linq;
using Acme.Gui.Signals;
using Construct.Controllers;
using Construct.Model;
using Containers.Controllers;
using Installers;
using Other;
using Acme.Utils;
using DamageSystem;
using Survival.Drawers;
using Survival.Models;
using Survival.Signals;
using Survival.Weapon.Models;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Activities
{
    public class Axe : Weapon
    {
        private readonly Builder _building;
        private readonly Items _itemsDB;
        private readonly AddItem _addItem;
        private int _timerId;
        private string _buildUid;
        private int _hitCount;

        public Axe(ArmsDrawer arms, Builder building, Items itemsDB, AudioPlayer audioPlayer, ArmsData armsData, AddItem addItem,
            WeaponModels weaponModels, DamageManager damageManager, GameTimer gameTimer, EndGameTimer endGameTimer, PlayerOnIsland playerOnIsland, SharkAttacked sharkAttacked,
            [Inject(Id = "Belt")] StackContainer belt ) : 
            base(armsData, audioPlayer, weaponModels, damageManager, arms, gameTimer, endGameTimer, belt)
        {
            _building = building;
            _itemsDB = itemsDB;
            _addItem = addItem;
            playerOnIsland.Listen(OnPlayerOnIsland);
            sharkAttacked.Listen(OnDefence);
            _axeLayer = (LayerMask) LayerMask.GetMask("Default", "Foundation", "Station", "Wall", "Barricade");
        }

        public override ThingUse Type => ThingUse.Axe;

        public override void Act(Item item = null)
        {
            if (IsWeapon())
            {
                Hit(item);
            }
            else
            {
                if (item != null)
                {
                    // An item unknown to GetWeapon falls back to a range of 1, which gives a
                    // demolition ray length of 2.
                    _useItem = item.Uid.Uid;
                    if (!GetWeapon(_useItem))
                    {
                        _range = 1f;
                    }

                    // DestroyBuildings is handed to the arms animation as a callback, while the
                    // second delegate plays the BigAxe in-use sound.
                    _armsDrawer.UseWeapon(_useItem, DestroyBuildings, delegate
                    {
                        UpdateAudioData("BigAxe");
                        PlayRandomInAudio();
                    });
                    
                }
                else
                {
                    // With no item the demolition check runs immediately, without animation or
                    // sound.
                    DestroyBuildings();
                }
            }
        }

        private void DestroyBuildings()
        {
            var center = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
            var ray = Camera.main.ScreenPointToRay(center);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, _range * 2f, _axeLayer, QueryTriggerInteraction.Ignore))
            {
                var collider = hit.collider;
                if (collider != null)
                {
                    Debug.Log("Collider name = " + collider.name);
                    var parentObject = GetParentObject(hit.transform);
                    if (parentObject == null)
                        return;
                    var construction =
                        parentObject.GetComponent<ConstructionInstance>();
                    // Drop containers and lottery boxes cannot be demolished, and hits on them
                    // neither consume item use nor count.
                    if (!construction || construction.GetComponent<DropContainers01.DropContainerComponent>() || construction.Element == "LotteryBox")
                        return;
                    UseItem();
                    // The first hit on a new construction stores its uid with count 0, the second
                    // raises it to 1, and the third raises it to 2 and demolishes in the same
                    // call. Switching target restarts the count.
                    if (_buildUid == construction.Uid && _hitCount < 2)
                    {
                        _hitCount++;
                    }

                    if (_buildUid == construction.Uid && _hitCount >= 2)
                    {
                        var recipe = _itemsDB.GetRecipe(construction.Element);
                        // Ingredients are refunded only when removal succeeds and a recipe exists,
                        // but the counter resets either way. Example: an amount of 5 refunds 3, an
                        // amount of 1 refunds 1.
                        if (_building.RemoveObject(construction.Uid) && recipe != null)
                        {
                            var items = recipe.Ingredients.Where(i => !string.IsNullOrEmpty(i.Thing.Uid));
                            foreach (var ingredient in items)
                            {
                                int count = Mathf.CeilToInt(ingredient.Amount / 2f);
                                _addItem.Fire(ingredient.Thing.Uid, count);
                            }
                        }

                        DropCount(string.Empty);
                    }
                    else if(_buildUid != construction.Uid)
                    {
                        DropCount(construction.Uid);
                    }
                }
            }
        }

        private void DropCount(string uid)
        {
            _buildUid = uid;
            _hitCount = 0;
        }

        /// <summary>
        /// Walks up the hierarchy and returns the transform whose parent is tagged BuildFoundation,
        /// so a hit on a nested child resolves to the whole piece; returns null if the chain ends
        /// before such a parent.
        /// </summary>
        private Transform GetParentObject(Transform child)
        {
            var parentObject = child;
            while (parentObject.parent == null || !parentObject.parent.CompareTag("BuildFoundation"))
            {
                parentObject = parentObject.parent;
                if (parentObject == null || parentObject.parent == null)
                {
                    return null;
                }
            }

            return parentObject;
        }

        private bool IsWeapon()
        {
            return _defence || _isPlayerIsland;
        }
        
        private bool _isPlayerIsland;
        private bool _defence;
        private LayerMask _axeLayer;
        private void OnPlayerOnIsland(bool state, Index arg2)
        {
            _isPlayerIsland = state;
        }

        private void OnDefence(bool attacked)
        {
            _defence = attacked;
        }
    }
}
