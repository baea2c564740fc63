/*
 * Intersects the ray through the main camera's screen centre with a horizontal plane at a snapped
 * cell height.
 */
using UnityEngine;

namespace Construct.Model
{
  public class HorizontalPlane
  {
    private readonly Coordinates _coordinates;
    private readonly Camera _camera;

    public HorizontalPlane(Coordinates coordinates)
    {
      _coordinates = coordinates;
      _camera = Camera.main;
    }

    public bool Cast(Vector3 position, Quaternion rotation, out Vector3 hit)
    {
      // A pitch of 180 or more (a negative pitch wrapped into 0–360) uses the cell ceiling; any
      // other pitch uses the floor.
      Vector3 origin = rotation.eulerAngles.x >= 180.0f ? _coordinates.Ceil(position) : _coordinates.Floor(position);
      Vector3 two = origin + Vector3.forward;
      Vector3 three = origin + Vector3.right;
     
      var res = _camera.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
      // Forward crossed with right is world up, so the plane is y = origin.y.
      Vector3 normal = Vector3.Normalize(Vector3.Cross(two - origin, three - origin));

      float enter;
      if (Raycast(normal, -Vector3.Dot(normal, origin), res, out enter))
      {
        hit = res.GetPoint(enter);
        hit.y = origin.y;
        return true;
      }
      hit = new Vector3();
      return false;
    }

    /// <summary>
    /// Returns false for a ray parallel to the plane or one that meets it behind its origin.
    /// </summary>
    private bool Raycast(Vector3 normal, float distance, Ray ray, out float enter)
    {
      float vdot = Vector3.Dot(ray.direction, normal);
      float ndot = -Vector3.Dot(ray.origin, normal) - distance;

      if (Mathf.Approximately(vdot, 0.0f))
      {
        enter = 0.0f;
        return false;
      }
      enter = ndot / vdot;

      return enter > 0.0f;
    }
  }
}
