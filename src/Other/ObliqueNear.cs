/*
 * Before each cull, builds a clipping plane through plane.position with a world-down normal, in
 * camera space. It then rewrites the camera projection so its near plane lies on that plane.
 */
using System;
using UnityEngine;

[Serializable]
public class ObliqueNear : MonoBehaviour
{
	public Transform plane;

	// Calculates oblique frustum projection.
	public virtual Matrix4x4 CalculateObliqueMatrix (Matrix4x4 projection, Vector4 clipPlane)
	{
		// q is the clip-space corner opposite the plane mapped back to camera space; scaling the
		// plane by 2 over its dot with q puts that corner on the far plane.
		Vector4 q = projection.inverse * new Vector4(
			Mathf.Sign(clipPlane.x),
			Mathf.Sign(clipPlane.y),
			1.0f,
			1.0f
		);
		Vector4 c = clipPlane * (2.0F / (Vector4.Dot (clipPlane, q)));
		// Single-index Matrix4x4 access is column-major, so indices 2, 6, 10 and 14 form the third
		// row, which becomes the scaled plane minus the fourth row.
		projection[2] = c.x - projection[3];
		projection[6] = c.y - projection[7];
		projection[10] = c.z - projection[11];
		projection[14] = c.w - projection[15];
		return projection;
	}

    public virtual void OnPreCull()
    {
        var projectionMatrix = GetComponent<Camera>().projectionMatrix;
        var worldToCameraMatrix = GetComponent<Camera>().worldToCameraMatrix;
        var vector3 = worldToCameraMatrix.MultiplyPoint(plane.position);
        var vector4 = worldToCameraMatrix.MultiplyVector(-Vector3.up);
        vector4.Normalize();
        Vector4 clipPlane = vector4;
        // w = -dot(n, p), so points x on the plane satisfy dot(n, x) + w = 0.
        clipPlane.w = -Vector3.Dot(vector4, vector3);
        GetComponent<Camera>().projectionMatrix = CalculateObliqueMatrix(projectionMatrix, clipPlane);
    }

    public virtual void Main ()
    {
     
    } // Main
} // obliqueNear
