/*
 * Virtual camera contract: name, priority, look-at and follow targets, camera state, and the
 * backing GameObject. It also links to a parent camera and a live child or itself, takes a
 * world-up and delta-time state update, and handles transitions from another camera.
 */
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        string Name { get; }

        int Priority { get; set; }

        Transform LookAt { get; set; }
        Transform Follow { get; set; }

        CameraState State { get; }

        GameObject VirtualCameraGameObject { get; }

        ICinemachineCamera LiveChildOrSelf { get; }

        ICinemachineCamera ParentCamera { get; }

        void UpdateCameraState(Vector3 worldUp, float deltaTime);

        void OnTransitionFromCamera(ICinemachineCamera fromCam);
    }

}
