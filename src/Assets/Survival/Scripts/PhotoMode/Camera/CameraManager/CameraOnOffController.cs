/*
 * Swaps the photo camera with the cameras recorded at construction. Showing disables each saved
 * camera and then enables the photo camera; hiding does the reverse. The list is gathered once, so
 * cameras created later are not toggled.
 */
using UnityEngine;

namespace Survival.PhotoMode.Camera01
{
public class CameraOnOffController
{
    private Camera _camera;
    
    private Camera[] _savedCameras;

    public CameraOnOffController(Camera camera)
    {
        _camera = camera;
        RefreshCameras();
    }

    public void Show(bool show)
    {
        if(show)
            EnableCamera();
        else
            DisableCamera();
    }
    
    public void DisableCamera()
    {
        ChangeCameraEnabled(false);
    }

    public void EnableCamera()
    {
        ChangeCameraEnabled(true);
    }

    void RefreshCameras()
    {
        _savedCameras = Object.FindObjectsOfType<Camera>();
    }

    void ChangeCameraEnabled(bool enable)
    {
        ChangeEnable(_savedCameras, !enable);
        _camera.enabled = enable;
    }

    /// <summary>
    /// A null list is ignored, and only the photo camera changes.
    /// </summary>
    static void ChangeEnable( Camera[] cameras, bool enable)
    {
        if(cameras == null)
            return;
            
        foreach(var c in cameras)
        {
            c.enabled = enable;
        }
    }
}
}
