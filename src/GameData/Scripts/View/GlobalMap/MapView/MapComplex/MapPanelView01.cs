/*
 * Map panel view: it owns the touchpad and the home and settings buttons, and it moves the map
 * camera. The camera comes from the MapWindowView01 found in the scene during Listen. Move methods
 * do nothing until a camera is found. The getters have no such check and need the camera to be
 * present.
 */
using System;
using Acme.Gui.Abstractions;
using DG.Tweening;
using Survival.GlobalMap.MapView.MapWindowView;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapComplex
{
    public class MapPanelView01 : AbstractPanel
    {
        #region Public methods

        /// <summary>
        /// If no MapWindowView01 is in the scene, _camera keeps its earlier value, which is null
        /// before the first successful call. The touchpad sensitivity is set to 0.1 before handlers
        /// are attached.
        /// </summary>
        public void Listen(Action<float> onMoveX, Action<float> onMoveY)
        {
            var mapView = FindObjectOfType<MapWindowView01>();
            if (mapView != null)
            {
                _camera = mapView.GetCamera();
            }

            _touchpad.SetSence(0.1f);
            _touchpad.Listen(onMoveX, onMoveY);
        }

        public void Listen(Action onClose, Action onSettings)
        {
            _homeButton.Listen(onClose);
            _settings.Listen(onSettings);
        }

        /// <summary>
        /// Left empty here; UnlistenOnClose removes the input handlers when the map closes.
        /// </summary>
        public override void Unlisten()
        {
        }

        public void UnlistenOnClose()
        {
            _touchpad.Unlisten();
            _homeButton.Unlisten();
            _settings.Unlisten();
        }

        /// <summary>
        /// Offsets the camera at once on x and y, and keeps z so the camera stays at the same
        /// depth.
        /// </summary>
        public void MoveCamera(float x, float y)
        {
            if (_camera == null)
            {
                return;
            }

            _camera.transform.position = new Vector3(_camera.transform.position.x + x,
                _camera.transform.position.y + y, _camera.transform.position.z);
        }

        public void SetCameraPosition(float x, float y)
        {
            if (_camera == null)
            {
                return;
            }

            _camera.transform.position = new Vector3(x, y, _camera.transform.position.z);
        }

        public void MoveToCameraPosition(Vector3 point)
        {
            MoveToCameraPosition(point.x, point.y);
        }

        /// <summary>
        /// Tweens the camera with DOTween over 0.75 seconds, keeping z. A new call while a tween
        /// runs adds a new tween; nothing here stops the old one.
        /// </summary>
        public void MoveToCameraPosition(float x, float y)
        {

            if (_camera == null)
            {
                return;
            }

            _camera.transform.DOMove(new Vector3(x, y, _camera.transform.position.z), 0.75f);
        }


        /// <summary>
        /// No null check here, unlike the move methods: this throws NullReferenceException if
        /// Listen found no camera.
        /// </summary>
        public float GetCameraX()
        {
            return _camera.transform.position.x;
        }
        public float GetCameraY()
        {
            return _camera.transform.position.y;
        }

        #endregion


        #region Private methods

        private Camera _camera;

        #endregion


        #region Private methods to inspector

        [SerializeField] private UITouchpad _touchpad;

        [Header("Кнопочки")] [SerializeField] private UISimpleButton _homeButton;
        [SerializeField] private UISimpleButton _settings;

        #endregion
    }
}
