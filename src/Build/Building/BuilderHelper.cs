/*
 * Picks the nearest grid spot around the player where a chosen construction could go, then turns
 * the player toward it. A FindConstructionPlace signal carries a construction uid, and the handler
 * looks that construction up. It then snaps the player's position to the grid and builds a list of
 * candidate cells whose layout depends on the parity of the cell and on the section type. A
 * candidate is kept when the building has no section there and it either sits at ground height for
 * a ground placement or the builder reports support for it. The closest kept candidate goes to
 * PlayerLookAt while input is locked, and both subscriptions made in the constructor are dropped
 * when UnloadLevel fires.
 */
using Survival.Signals;
using UnityEngine;
using Survival.Views;
using System.Linq;
using System;
using Construct.Controllers;
using LoadLevelManager.Signals;

namespace Construct.Model
{
  public class BuilderHelper
  {
    private static readonly Vector3 _zero = Vector3.zero;
    /// <summary>
    /// Subtracted from the player's position before snapping, so the grid height comes from half a
    /// unit below the player; with the default cell height of 2 (grid unit 1), a player at y 2.0
    /// snaps to y 1.
    /// </summary>
    private static readonly Vector3 _down = new Vector3(0, -0.5f, 0);
    /// <summary>
    /// Offsets are Location(X, Y, Z) with Z as height, so "up" moves along grid Y (world z) and
    /// "right" along grid X; one grid unit is half a cell, so a Step is one full cell and a
    /// HalfStep is half of one.
    /// </summary>
    private static readonly Location _upHalfStep = new Location(0, 1, 0);
    private static readonly Location _rightHalfStep = new Location(1, 0, 0);
    private static readonly Location _upStep = new Location(0, 2, 0);
    private static readonly Location _rightStep = new Location(2, 0, 0);
    private static readonly Location _upStepHalf = new Location(0, 3, 0);
    private static readonly Location _rightStepHalf = new Location(3, 0, 0);
    private const Air _wallAir = Air.Wall;
    private const Air _centerAir = Air.Center;
    private const Air _groundAir = Air.Ground;
    private readonly Coordinates _coordinates;
    private readonly Building _building;
    private readonly Builder _builder;
    private readonly Movement _playerController;
    private readonly Constructions _constructions;
    private readonly PlayerLookAt _playerLookAt;
    private readonly LockInput _lockInput;
    private readonly FindConstructionPlace _findConstructionPlace;
    private readonly UnloadLevel _unloadLevel;

    public BuilderHelper(Coordinates coordinates, Building building, Builder builder, Movement playerController, Constructions constructions, PlayerLookAt playerLookAt, FindConstructionPlace findConstructionPlace, UnloadLevel unloadLevel, LockInput lockInput)
    {
      _coordinates = coordinates;
      _building = building;
      _builder = builder;
      _playerController = playerController;
      _constructions = constructions;
      _playerLookAt = playerLookAt;
      _findConstructionPlace = findConstructionPlace;
      _unloadLevel = unloadLevel;
      _lockInput=lockInput;
      // Dispose removes both handlers, itself included, so this instance stops reacting to the
      // signal once the level unloads.
      _findConstructionPlace.Listen(TryFindBuildPlace);
      _unloadLevel.Listen(Dispose);
    }

    private void Dispose()
    {
      _findConstructionPlace.Unlisten(TryFindBuildPlace);
      _unloadLevel.Unlisten(Dispose);
    }

    /// <summary>
    /// A uid with no matching construction is ignored, and nothing is fired when no free supported
    /// spot is found.
    /// </summary>
    private void TryFindBuildPlace(string uid)
    {
      var construction = _constructions.Find(uid);
      if (construction == null)
      {
        return;
      }

      Vector3 look;
      if (TryBuild(construction.Placement, construction.SectionType, out look))
      {
        D.Plain($"***TryBuild = {true}***").Blue.Log();
        // The input lock and the look-at request get the same duration.
        var lockTime = 0.6f;
        _lockInput.Fire(lockTime);
        _playerLookAt.Fire(look, lockTime);
      }
    }

    /// <summary>
    /// The look position stays at zero when this returns false.
    /// </summary>
    private bool TryBuild(Air placement, SectionType type, out Vector3 look)
    {
      look = new Vector3();
      var position = _coordinates.ToPosition(_playerController.Position + _down);
      var location = _coordinates.ToGrid(position);
      var childs = GetChilds(location, type);

      // The support test builds a temporary section at the candidate cell, with the requested
      // placement as its orientation and a fixed angle of 90. A candidate at grid height 0 skips
      // that test only when the placement is exactly Ground. Sorting uses squared distance to the
      // unshifted player position, and because OrderBy is stable, equal distances keep the order
      // in which the candidates were generated.
      var available = childs
        .Where(child => _building.IsEmpty(child.Position, child.Orientation) &&
               (child.Z == 0 && placement == _groundAir ||
                _builder.HasSupport(new Section() { X = child.X, Y = child.Y, Z = child.Z, Orientation = placement, Angle = 90 }, type))
        )
        .OrderBy(child => (child.Position - _playerController.Position).sqrMagnitude)
        ;

      if (available.Count() <= 0)
      {
        return false;
      }
      look = available.First().Position;
      return true;
    }

    /// <summary>
    /// True when at least one wall slot around the snapped look position is taken: the filter keeps
    /// the empty slots, so fewer empty slots than total means one is occupied. Slots below grid
    /// height 0 also count as taken, because IsEmpty rejects a negative Z.
    /// </summary>
    public bool HasWall(Vector3 look)
    {
      var position = _coordinates.ToPosition(look);
      var location = _coordinates.ToGrid(position);
      var childs = GetChilds(location, SectionType.Wall);
      var exist = childs.Where(child => _building.IsEmpty(child.Position, child.Orientation));
      return exist.Count() < childs.Length;
    }

    /// <summary>
    /// Picks the layout from the parity of grid X and Y: even/even is a joint cell, odd/odd a
    /// platform cell, and mixed parity a wall cell, as Coordinates.IsPlatform and IsWall define
    /// them. Example: (4,4) uses the joint layouts, (5,5) the center layouts and (4,5) the
    /// joint-center layouts.
    /// </summary>
    private SectionChild[] GetChilds(Location location, SectionType section)
    {
      var diffX = location.X % 2;
      var diffY = location.Y % 2;
      if (diffX == 0 && diffY == 0)
      {
        return GetJointChilds(location, section);
      }
      if (diffX == 1 && diffY == 1)
      {
        return GetCenterChilds(location, section);
      }
      return GetJointCenterChilds(location, section);
    }

    /// <summary>
    /// Ground, InWater and InWaterConnected all use the lattice with ground placement, Center uses
    /// the same lattice with center placement, and Wall uses the wall slots; any other type throws.
    /// GetJointChilds and GetJointCenterChilds map types the same way.
    /// </summary>
    private SectionChild[] GetCenterChilds(Location location, SectionType supportType)
    {
      switch (supportType)
      {
        case SectionType.Ground:
          return GetCenterCenter(location, Air.Ground);
        case SectionType.Wall:
          return GetCenterWall(location);
        case SectionType.Center:
          return GetCenterCenter(location, Air.Center);
        case SectionType.InWater:
          return GetCenterCenter(location, Air.Ground);
        case SectionType.InWaterConnected:
          return GetCenterCenter(location, Air.Ground);
        default:
          throw new ArgumentOutOfRangeException("supportType", supportType, null);
      }
    }

    /// <summary>
    /// Builds a 5 by 5 lattice of platform cells two grid units apart, centred on the location, and
    /// leaves out the centre itself, which gives 24 children. Example: from (5,5), X and Y each run
    /// over 1, 3, 5, 7 and 9, and (5,5) is omitted.
    /// </summary>
    private SectionChild[] GetCenterCenter(Location location, Air placement)
    {
      var step = 2;
      var rows = step * 2 + 1;
      var cols = step * 2 + 1;
      var size = rows * cols - 1;
      var result = new SectionChild[size];
      var index = 0;
      for (int i = 0; i < rows; i++)
      {
        for (int j = 0; j < cols; j++)
        {
          if (!(i == step && j == step))
          {
            result[index++] = new SectionChild(location + _upStep * (i - step) + _rightStep * (j - step), placement);
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Eight wall slots at offsets (±1, ±2) and (±2, ±1); from (5,5) these include (6,7) and (7,6),
    /// which have mixed parity and so are wall cells.
    /// </summary>
    private SectionChild[] GetCenterWall(Location location)
    {
      return new[]
      {
        new SectionChild(location + _upStep + _rightHalfStep, _wallAir),
        new SectionChild(location - _upStep + _rightHalfStep, _wallAir),
        new SectionChild(location + _upStep - _rightHalfStep, _wallAir),
        new SectionChild(location - _upStep - _rightHalfStep, _wallAir),
        new SectionChild(location + _upHalfStep + _rightStep, _wallAir),
        new SectionChild(location + _upHalfStep - _rightStep, _wallAir),
        new SectionChild(location - _upHalfStep + _rightStep, _wallAir),
        new SectionChild(location - _upHalfStep - _rightStep, _wallAir),
      };
    }

    private SectionChild[] GetJointChilds(Location location, SectionType supportType)
    {
      switch (supportType)
      {
        case SectionType.Ground:
          return GetJointCenter(location, Air.Ground);
        case SectionType.Wall:
          return GetJointWall(location);
        case SectionType.Center:
          return GetJointCenter(location, Air.Center);
        case SectionType.InWater:
          return GetJointCenter(location, Air.Ground);
        case SectionType.InWaterConnected:
          return GetJointCenter(location, Air.Ground);
        default:
          throw new ArgumentOutOfRangeException("supportType", supportType, null);
      }
    }

    /// <summary>
    /// Builds a 6 by 6 lattice of 36 children at odd offsets -5, -3, -1, 1, 3 and 5 on both axes,
    /// so from an even/even joint every child is an odd/odd platform cell. Example: from (4,4), X
    /// and Y each run over -1, 1, 3, 5, 7 and 9.
    /// </summary>
    private SectionChild[] GetJointCenter(Location location, Air placement)
    {
      var step = 3;
      var rows = step * 2;
      var cols = step * 2;
      var size = rows * cols;
      var result = new SectionChild[size];
      var index = 0;
      for (int i = 0; i < rows; i++)
      {
        for (int j = 0; j < cols; j++)
        {
          result[index++] = new SectionChild(location + _upHalfStep * (-rows + 1 + 2 * i) + _rightHalfStep * (-cols + 1 + 2 * j), placement);
        }
      }
      return result;
    }

    /// <summary>
    /// Four walls three grid units out along each axis; from (4,4) they are (4,7), (4,1), (7,4) and
    /// (1,4), all of mixed parity.
    /// </summary>
    private SectionChild[] GetJointWall(Location location)
    {
      return new[]
      {
        new SectionChild(location + _upStepHalf, _wallAir),
        new SectionChild(location - _upStepHalf, _wallAir),
        new SectionChild(location + _rightStepHalf, _wallAir),
        new SectionChild(location - _rightStepHalf, _wallAir)
      };
    }


    private SectionChild[] GetJointCenterChilds(Location location, SectionType supportType)
    {
      switch (supportType)
      {
        case SectionType.Ground:
          return GetCenterJointCenter(location, Air.Ground);
        case SectionType.Wall:
          return GetCenterJointWall(location);
        case SectionType.Center:
          return GetCenterJointCenter(location, Air.Center);
        case SectionType.InWater:
          return GetCenterJointCenter(location, Air.Ground);
        case SectionType.InWaterConnected:
          return GetCenterJointCenter(location, Air.Ground);
        default:
          throw new ArgumentOutOfRangeException("supportType", supportType, null);
      }
    }

    /// <summary>
    /// Lays a 4 by 5 lattice along the wall cell. When X is even, the five-long axis steps 2 along
    /// Y and the four-long axis takes odd offsets along X; otherwise the two axes swap. The j term
    /// gives offsets -4 to 4 in steps of 2 and the i term gives -3, -1, 1 and 3, for 20 platform
    /// cells in all. Example: from (4,5), X runs over 1, 3, 5 and 7, and Y over 1, 3, 5, 7 and 9.
    /// </summary>
    private SectionChild[] GetCenterJointCenter(Location location, Air placement)
    {
      Location up, right;
      if (location.X % 2 == 0)
      {
        up = _upStep;
        right = _rightHalfStep;
      }
      else
      {
        right = _upHalfStep;
        up = _rightStep;
      }

      var step = 2;
      var rows = step * 2;
      var cols = step * 2 + 1;
      var size = rows * cols;
      var result = new SectionChild[size];
      var index = 0;
      for (int i = 0; i < rows; i++)
      {
        for (int j = 0; j < cols; j++)
        {
          result[index++] = new SectionChild(location + up * (-step + j) + right * (-cols + 2 + 2 * i), placement);
        }
      }
      return result;
    }

    /// <summary>
    /// Four walls two grid units out; from (4,5) they are (4,7), (4,3), (6,5) and (2,5), each again
    /// of mixed parity.
    /// </summary>
    private SectionChild[] GetCenterJointWall(Location location)
    {
      return new[]
      {
        new SectionChild(location + _upStep, _wallAir),
        new SectionChild(location - _upStep, _wallAir),
        new SectionChild(location + _rightStep, _wallAir),
        new SectionChild(location - _rightStep, _wallAir)
      };
    }
  }
}
