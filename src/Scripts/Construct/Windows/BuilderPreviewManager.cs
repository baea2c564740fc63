/*
 * Drives the placement preview for building. Show turns a hit point into a grid cell and decides
 * from support, free space, distance, obstructions and water rules whether the construction may go
 * there, then paints the preview right or wrong. Accept then either moves a previously chosen
 * instance or creates a new one through the builder. Replace mode arrives through signals: a
 * highlight signal outlines the object under selection, and switching it off makes that object's
 * instance the one being replaced, which is announced and taken out of the building. A reset
 * signal puts it back unless a remove signal came first, and unloading the level drops all four
 * subscriptions. Show must run before Accept, because Accept reuses the position, rotation,
 * placement and acceptance that Show stored.
 */
using Construct;
using Construct.Model;
using Survival.Widgets;
using System;
using Construct.Controllers;
using Construct.Replace.Signals;
using LoadLevelManager;
using LoadLevelManager.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Windows
{
    public class BuilderPreviewManager
    {
        private readonly BuilderPreview _view;
        private readonly Building _building;
        private readonly Builder _builder;
        private readonly Coordinates _coordinates;
        private readonly ReplaceSignals _replaceSignals;
        private readonly UnloadLevel _unloadLevel;

        /// <summary>
        /// State written by Show and read by Accept and CheckReplaced; _acceptable is set back to
        /// false at the start of every Show.
        /// </summary>
        private Air _placement;
        private Vector3 _position;
        private Quaternion _rotation;
        private Construction _construction;
        private bool _acceptable;
        /// <summary>
        /// Instance picked in replace mode; while it is non-null, Accept moves it instead of
        /// creating a new construction.
        /// </summary>
        private ConstructionInstance _replaced;
        /// <summary>
        /// Set by the remove signal so that the next reset does not add the replaced section back
        /// to the building.
        /// </summary>
        private bool _isRemove;

        /// <summary>
        /// Object that currently carries the outline; it is compared by instance id so that
        /// repeated highlights of the same object are ignored.
        /// </summary>
        private GameObject _previousGameObject;

        public BuilderPreviewManager(BuilderPreview view, Building building, Builder builder,
            ReplaceSignals replaceSignals, UnloadLevel unloadLevel, Coordinates coordinates)
        {
            _view = view;
            _building = building;
            _builder = builder;
            _coordinates = coordinates;
            _replaceSignals = replaceSignals;
            _unloadLevel = unloadLevel;
            // Each Listen here has a matching Unlisten in OnUnloadLevel.
            _unloadLevel.Listen(OnUnloadLevel);
            _replaceSignals.ResetReplace.Listen(OnReplaceReset);
            _replaceSignals.RemoveBuilding.Listen(OnReplaceRemove);
            _replaceSignals.HighLight.Listen(OnHighlight);
        }

        public BuilderPreview View => _view;

        private void OnUnloadLevel()
        {
            _unloadLevel.Unlisten(OnUnloadLevel);
            _replaceSignals.ResetReplace.Unlisten(OnReplaceReset);
            _replaceSignals.RemoveBuilding.Unlisten(OnReplaceRemove);
            _replaceSignals.HighLight.Unlisten(OnHighlight);
        }

        private void OnReplaceRemove()
        {
            _isRemove = true;
        }

        /// <summary>
        /// Snaps both points to grid cells and returns true when X and Z match and the player's Y
        /// cell is not below the building's; e.g. building cell (2,0,5) and player cell (2,1,5)
        /// gives true, while player cell (3,1,5) gives false.
        /// </summary>
        public bool IsPlayerStandOnBuilding(Vector3 building, Vector3 player)
        {
            Location bGrid = _coordinates.ToGrid(_coordinates.ToPosition(building));
            Location pGrid = _coordinates.ToGrid(_coordinates.ToPosition(player));
            return bGrid.X == pGrid.X &&
                   bGrid.Z == pGrid.Z &&
                   bGrid.Y <= pGrid.Y;
        }

        /// <summary>
        /// Returns false only when the preview is hidden, either because a water piece is above
        /// water or because the point is out of reach; true means a right or wrong preview was
        /// drawn, and isCheck and icon tell which.
        /// </summary>
        public bool Show(Vector3 position, Vector3 hit, Construction construction, out string icon, out bool isCheck)
        {
            _acceptable = false;

            _construction = construction;
            // The snapped position, not the raw hit, is used by every later check and is what
            // Accept places at.
            _position = _coordinates.ToPosition(hit);

            if (!BoatOnTheWatter(_construction, _position))
            {
                _view.Hide();
                icon = "icon-empty";
                isCheck = false;
                return false;
            }


            _placement = _construction.Placement;
            bool isGroundPlacement = _placement == Air.Ground || _placement == Air.Center;
            Location grid = _coordinates.ToGrid(_position);
            _rotation = _coordinates.Orientation(grid);
            bool isGroundConnected = _building.IsGroundConnected(grid, _placement);
            bool isExceptionInWater = _construction.SectionType == SectionType.InWaterConnected ||
                                      _construction.SectionType == SectionType.InWater;
            // A grid Z at or below 0 counts as the first floor.
            bool isFirstFloor = grid.Z <= 0;
            bool couldRechOutsideObj = false;
            bool hasSupport;
            
            // Water sections on the first floor need only a ground connection. Other first-floor
            // pieces need a ground connection or builder support, except Center sections, which
            // need builder support. Above the first floor, builder support is required and no
            // HighStructure collider may lie within 0.25 of the point.
            if (isFirstFloor && isExceptionInWater)
            {
                hasSupport = isGroundConnected;
            }
            else if (isFirstFloor)
            {
                bool isCenterSupport = _construction.SectionType == SectionType.Center;
                bool couldPlaceOnHill = _builder.HasSupport(_construction.GetSection(grid, (int) _rotation.eulerAngles.y),
                    _construction.SectionType);
                hasSupport = isCenterSupport ? couldPlaceOnHill : isGroundConnected || couldPlaceOnHill;
            }
            else
            {
                // Ground pieces above the first floor are checked against AirGround support.
                SectionType support = _construction.SectionType == SectionType.Ground
                    ? SectionType.AirGround
                    : _construction.SectionType;
                
                Collider[] colliders = Physics.OverlapSphere(_position, 0.25f, LayerMask.GetMask("HighStructure"));
                hasSupport = _builder.HasSupport(_construction.GetSection(grid, (int) _rotation.eulerAngles.y), support) &&
                       colliders.Length == 0;
            }

            // Non-ground placements need a wall slot; ground and center placements need a platform
            // slot.
            bool isFreeSpace = !isGroundPlacement ? _coordinates.IsWall(grid) : _coordinates.IsPlatform(grid);
            float distanceBuilderToChest = Vector3.Distance(position, _position);

            // Allowed range is 0.4 to 4 units from the position argument to the snapped point;
            // e.g. a distance of 5 hides the preview and returns false.
            if (distanceBuilderToChest < 0.4f || distanceBuilderToChest > 4)
            {
                _view.Hide();
                icon = "icon-empty";
                isCheck = false;
                return false;
            }

            bool isDoorOnWay = false;
            // Ray from position toward the hit, limited to that distance; if the first object hit
            // has "Door" in its name, placement is blocked.
            if (Physics.Raycast(position, hit - position, out RaycastHit hitRay, distanceBuilderToChest))
            {
                string itemTag = hitRay.transform.gameObject.name;
                isDoorOnWay = itemTag.Contains("Door");
            }

            // For high structures the distance variable is reused as the ray length: collider
            // height times scale minus 0.5, cast upward from 0.5 above the point. E.g. height 4 at
            // scale 1 gives a 3.5-unit ray, and any Foundation hit blocks placement.
            if (_construction.Kind == Construction.ConstructionKind.HighStructure)
            {
                distanceBuilderToChest = _construction.Prefab(0).GetComponent<BoxCollider>().size.y * _construction.Scale - 0.5f;
                var rayPoint = new Vector3(_position.x, _position.y + 0.5f, _position.z);
                couldRechOutsideObj = Physics.Raycast(rayPoint, Vector3.up, distanceBuilderToChest,
                    LayerMask.GetMask("Foundation"));
            }

            
            
            // All five conditions must hold for a right preview and for Accept to do anything.
            if (hasSupport && isFreeSpace && _building.IsEmpty(_position, _placement) && isDoorOnWay == false && couldRechOutsideObj == false)
            {
                _view.Right(_construction, _position, _rotation);
                _acceptable = true;
                icon = "function_icon_01";
                isCheck = true;
            }
            else
            {
                _view.Wrong(_construction, _position, _rotation);
                icon = "icon-empty";
                isCheck = false;
            }

            return true;
        }

        /// <summary>
        /// Non-water sections pass at any height; water sections pass only at y &lt;= 0, so InWater
        /// at y 0.2 returns false.
        /// </summary>
        private bool BoatOnTheWatter(Construction construction, Vector3 position)
        {
            bool boat= construction.SectionType == SectionType.InWaterConnected ||
                       construction.SectionType == SectionType.InWater;

            return !boat || position.y <= 0f;
        }

        public void Hide()
        {
            _view.Hide();
        }

        /// <returns>If there replaced or new structure was created - <b>true</b> / if nothing was replaced and no structure are set - <b>false</b></returns>
        public bool Accept()
        {
            // When the last Show was not acceptable, nothing happens. Otherwise a pending replaced
            // instance is moved first, and only without one is a new construction created; a null
            // result from Create gives false.
            return _acceptable && (CheckReplaced() || _builder.Create(_construction, _placement, _position, _rotation) != null);
        }

        /// <summary>
        /// Prefers the ConstructionInstance on the previously outlined object and falls back to the
        /// passed one. It fires ChooseReplace and takes the section out of the building until
        /// CheckReplaced or a reset adds it back.
        /// </summary>
        private void OnReplaceChoose(ConstructionInstance instance)
        {
            if (_previousGameObject == null)
            {
                _replaced = instance;
            }
            else
            {
                ConstructionInstance final = _previousGameObject.GetComponent<ConstructionInstance>();
                if (final == null)
                {
                    _replaced = instance;
                }
                else
                {
                    _replaced = final;
                }
            }

            if (_replaced == null)
            {
                return;
            }

            _replaceSignals.ChooseReplace.Fire(_replaced);

            _building.Remove(_replaced.Section);
        }

        /// <summary>
        /// Clearing the highlight first can itself choose a replacement through OnHighlight. The
        /// replaced section is then restored unless a removal was signalled, and both the
        /// construction and the instance are forgotten.
        /// </summary>
        private void OnReplaceReset()
        {
            OnHighlight(false, null);
            if (_replaced == null)
            {
                return;
            }

            if (_isRemove == true)
            {
                _isRemove = false;
            }
            else
            {
                _building.Add(_replaced.Section);
            }

            _construction = null;
            _replaced = null;
        }

        /// <summary>
        /// Moves the chosen instance to the last Show's position and rotation, rewrites its section
        /// grid, position and angle, adds it back and passes it to the builder. Clearing _replaced
        /// makes a later Accept create a new construction instead.
        /// </summary>
        private bool CheckReplaced()
        {
            if (_replaced == null)
            {
                return false;
            }


            _replaced.transform.SetPositionAndRotation(_position, _rotation);

            Location grid = _coordinates.ToGrid(_position);
            _replaced.Section.X = grid.X;
            _replaced.Section.Y = grid.Y;
            _replaced.Section.Z = grid.Z;
            _replaced.Section.Position = _position;
            _replaced.Section.Angle = (int)_rotation.eulerAngles.y;

            _building.Add(_replaced.Section);
            _builder.Replace(_replaced);

            _replaced = null;
            return true;
        }

        /// <summary>
        /// With enable false and an object outlined, the highlight ends and becomes a replace
        /// choice. Otherwise the outline moves to obj; with nothing outlined and obj null,
        /// AddOutline returns and nothing stays outlined.
        /// </summary>
        private void OnHighlight(bool enable, GameObject obj)
        {
            if (!enable && _previousGameObject != null)
            {
                RemoveOutline(_previousGameObject);
                ConstructionInstance instance = null;

                if (obj != null)
                {
                    instance = obj.GetComponent<ConstructionInstance>();
                }

                OnReplaceChoose(instance);
                _previousGameObject = null;
            }
            else
            {
                if (_previousGameObject != null && obj.GetInstanceID() == _previousGameObject.GetInstanceID())
                {
                    return;
                }

                if (_previousGameObject != null)
                {
                    RemoveOutline(_previousGameObject);
                }

                AddOutline(obj);
                _previousGameObject = obj;
            }
        }

        /// <summary>
        /// Reuses an existing highlight component or adds one, then applies the view's selection
        /// material; a null object does nothing.
        /// </summary>
        public void AddOutline(GameObject go)
        {
            if (go == null)
            {
                return;
            }

            UIBuildingHighlight highlight = go.GetComponent<UIBuildingHighlight>();
            if (highlight == null)
            {
                highlight = go.AddComponent<UIBuildingHighlight>();
            }

            highlight.SetMaterial(_view.MaterialForSelect);
        }

        /// <summary>
        /// Original materials are restored before the component is destroyed.
        /// </summary>
        public void RemoveOutline(GameObject go)
        {
            UIBuildingHighlight highlight = go.GetComponent<UIBuildingHighlight>();
            if (highlight != null)
            {
                highlight.ReturnMaterials();
                UnityEngine.Object.Destroy(highlight);
            }
        }
    }
}
