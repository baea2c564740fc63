/*
 * Runs the photo-mode camera as a Unity component. Awake caches the Camera and CameraView, hides
 * the object and starts fresh CameraData. Listen then gives that same CameraData to a
 * joystick-driven SphereMove and to the view and centers it near the player, so Listen must follow
 * Awake. OnDestroy stores the data under a settings key.
 */
using Acme.Cloud.DataService.Interfaces;
using Survival.Helpers;
using Survival.Models;
using Survival.PhotoMode.Camera01.Controllers;
using Survival.Views;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Zenject;

namespace Survival.PhotoMode.Camera01
{
    public class CameraManager : MonoBehaviour
    {
        [Inject]
        private readonly IDataService _dataService = null;

        private string _saveKey;
        private Camera _camera;
        private CameraView _cameraView;
        [SerializeField] private Texture2D _watermark;
        [SerializeField] private Texture2D _watermarkMask;
        
        [SerializeField] private CameraData _cameraData;
        SphereMove _sphereMove;
        private CameraOnOffController _cameraOnOffController;

        private void Awake()
        {
            _saveKey = SettingsPrefs.GetKey(nameof(CameraManager));
            _camera = GetComponent<Camera>();
            _cameraView = GetComponent<CameraView>();
            
            // The camera starts hidden and only reappears through Show(true).
            gameObject.SetActive(false);
            _cameraOnOffController = new CameraOnOffController(_camera);

            Load();
        }

        private void OnDestroy()
        {
            Save();
        }

        public void Listen(Joystick01 joystick)
        {
            _sphereMove = new SphereMove(joystick, _cameraData);
            _cameraView.Listen(_cameraData);
            AttachToPlayer();
        }

        public void Show(bool show)
        {
            // The early return keeps the controller from being told about a state it is already
            // in.
            if(gameObject.active == show)
                return;
            gameObject.SetActive(show);
            _cameraOnOffController.Show(show);
        }

        public Texture2D GetPhoto()
        {
            var width = Screen.width;
            var height = Screen.height;

            // ReadPixels copies from RenderTexture.active, so the frame is rendered into this
            // temporary texture and made active first; clearing both targets afterwards returns
            // the camera to the screen.
            RenderTexture rt = new RenderTexture(width, height, 24);
            _camera.targetTexture = rt;
            Texture2D image = new Texture2D(width, height);
            _camera.Render();
            RenderTexture.active = rt;
            image.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            _camera.targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt);

            return image;
        }

        private Texture2D AddWaterMark(ref Texture2D image, Texture2D watermark)
        {
            var wm = watermark.GetPixels();
            var mask = _watermarkMask.GetPixels();
            if (mask.Length != wm.Length)
            {
                return image;
            }
            var wmWidth = watermark.width;
            var wmHeight = watermark.height;
            // Pixel rows count from the bottom, so these offsets put the mark top-right: for a
            // 1920x1080 image and a 200x100 mark, index 205 lands at x 1725, y 981.
            var posWet = image.width - wmWidth;
            var posHit = image.height - wmHeight;

            for (int i = 0; i < wm.Length; i++)
            {
                var col = wm[i];
                // A black mask pixel skips its watermark pixel, so the photo shows through there.
                if (mask[i].gamma == Color.black)
                    continue;

                var nc = new Color(col.r, col.g, col.b, col.a);
                var x = posWet + i % wmWidth;
                var y = posHit + i / wmWidth;
                image.SetPixel(x, y, nc);
            }
            image.Apply();

            return image;
        }

        private void Save()
        {
            _dataService.SetObject(_saveKey, _cameraData);
        }

        private void Load()
        {
            // Replaces any inspector-assigned data with a new instance; nothing is read back from
            // the data service.
            _cameraData = new CameraData();
        }

        private void AttachToPlayer()
        {
            var player = FindObjectOfType<Movement>();
            if (player == null)
                return;
            
            // Without a Movement object the center stays unchanged.
            _cameraData.Center = player.transform.position - Vector3.up * 0.73f;
        }
    }
}
