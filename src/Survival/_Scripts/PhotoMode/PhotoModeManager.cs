/*
 * Runs the photo mode window. Show pauses the game and turns on the photo camera; the action
 * button takes a shot, saves it as a JPG and loads it back as a sprite. The sprite then opens a
 * TwoButtonManager window whose share and save callbacks point back here. The home button leaves
 * the window and undoes Show by hiding the camera and unpausing. _photo and _filename hold the
 * last shot, so saving or sharing works on whatever OnAction produced most recently.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using Survival.PhotoMode.Camera01;
using UnityEngine;
using Survival.PhotoMode.Camera01.Controllers;
using Survival.PhotoMode.Helper;
using Acme.Localization.Controllers;
using Garmerix;

namespace Survival.PhotoMode
{
    public class PhotoModeManager : AbstractWindowManager
    {
        /// <summary>
        /// Holds the open signal for the photo preview window, obtained from the windows
        /// controller.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<TwoButtonManager, TwoButtonManager.Data> Photo;

            public Transitions(Acme.Gui.Controllers.WindowsController window)
            {
                Photo = window.Window<TwoButtonManager, TwoButtonManager.Data>();
            }
        }

        private readonly UIPhotoModeView _modeView;
        private readonly OnBack _onBack;
        private readonly CameraManager _cameraManager;
        private readonly FileTexture _fileTexture;
        private readonly LocalizationManager _localizationManager;
        private readonly Transitions _transitions;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly PauseSettings _pauseSettings;

        private string _filename;
        private Texture2D _photo;

        public PhotoModeManager(UIPhotoModeView modeView,
            OnBack onBack,
            CameraManager cameraManager,
            FileTexture fileTexture,
            LocalizationManager localizationManager,
            AnalyticsRaft analyticsRaft,
            Transitions transitions,
            PauseSettings pauseSettings)
            : base(modeView)
        {
            _modeView = modeView;
            _onBack = onBack;
            _cameraManager = cameraManager;
            _fileTexture = fileTexture;
            _localizationManager = localizationManager;
            _analyticsRaft = analyticsRaft;
            _transitions = transitions;
            _pauseSettings = pauseSettings;
        }

        public override void Listen()
        {
            // One joystick is shared by the camera manager and the view, so view input drives the
            // camera.
            var joystick = new Joystick01();

            _cameraManager.Listen(joystick);
            _modeView.Listen(OnAction, OnHome, joystick);
        }

        public override void Show()
        {
            _pauseSettings.Fire(true);
            _analyticsRaft.PhotoOpen();
            _cameraManager.Show(true);
            base.Show();
        }

        /// <summary>
        /// The saved file name is kept for sharing, and the preview opens only once the file has
        /// been loaded back as a sprite in PhotoReady.
        /// </summary>
        private void OnAction()
        {
            _photo = _cameraManager.GetPhoto();
            _filename = FileTexture.SaveToJpg(_photo, "raft", string.Empty);
            _fileTexture.LoadImage(_filename, PhotoReady);
            _analyticsRaft.PhotoCreate();
        }

        private void PhotoReady(Sprite sprite)
        {
            var data = new TwoButtonManager.Data
            {
                Sprite = sprite,
                OnShare = OnShare,
                OnSave = OnSave
            };
            _transitions.Photo.Fire(data);
        }

        /// <summary>
        /// Takes the part of persistentDataPath before "Android" (or nothing if it is absent) and
        /// appends "/DCIM/Camera". If that folder is missing it tries "/mnt/sdcard/download". If
        /// both are missing it logs an error, opens sharing instead and returns false, so no saved
        /// hint is shown. Otherwise it returns whether SaveToJpg gave back a file name.
        /// </summary>
        private bool OnSave()
        {
            _analyticsRaft.PhotoDownload();
            var androidIndex = Application.persistentDataPath.IndexOf("Android");
            var prefix = androidIndex >= 0 ? Application.persistentDataPath.Substring(0, androidIndex) : string.Empty;
            var pathToPhotoFolder = prefix + "/DCIM/Camera";

            if (System.IO.Directory.Exists(pathToPhotoFolder) == false)
            {
                pathToPhotoFolder = "/mnt/sdcard/download";
 
                if (System.IO.Directory.Exists(pathToPhotoFolder) == false)
                {
                    Debug.LogErrorFormat("[{0}]| can't find path for save photo", GetType());
                    OnShare();
                    return false;
                }
            }

            var filename = FileTexture.SaveToJpg(_photo, string.Empty, pathToPhotoFolder);

            return !string.IsNullOrEmpty(filename);
        }

        /// <summary>
        /// Shares the file written by the last OnAction, with localized header and text.
        /// </summary>
        private void OnShare()
        {
            var textSharing = _localizationManager.Get("Sharing.Text");
            var titleSharing = _localizationManager.Get("Sharing.Header");
            Plugins.NativeShare.Share.Sharing(titleSharing, textSharing, _filename);
            _analyticsRaft.PhotoShare();
        }

        private void OnHome()
        {
            _onBack.Fire();
            _cameraManager.Show(false);
            _pauseSettings.Fire(false);
        }

        public override void Unlisten()
        {
            _modeView.Unlisten();
        }
    }
}
