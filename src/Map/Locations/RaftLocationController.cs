/*
 * Controls the raft location on the map. Attach, detach, listen, state and position calls go to
 * the view injected under the id "Raft". Its button hides the scene's MapView and asks Loading for
 * the "Game" scene. Listen wires the button and then labels it with the "StartNewGame" key, so the
 * label is set each time listening starts.
 */
using Acme.Gui.Interfaces;
using Other;
using UnityEngine;
using Zenject;

namespace Survival.Map
{
    public class RaftLocationController : ILocation, IPanel
    {
        private readonly LocationView _view;
        private readonly Loading _loading;
        private readonly MyVideoPlayer _videoPlayer;

        public RaftLocationController([Inject(Id = "Raft")] LocationView view, Loading loading, MyVideoPlayer videoPlayer)
        {
            _view = view;
            _loading = loading;
            _videoPlayer = videoPlayer;
        }

        public string Uid => "Raft";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnButton);
            var uid = SetButtonUid();
            ((RaftLocationView) _view).SetButtonName(uid);
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        public Vector3 GetPosition()
        {
            return _view.GetPosition();
        }

        private string SetButtonUid()
        {
            return "StartNewGame";
        }

        public void OnButton()
        {
            var map = Object.FindObjectOfType<MapView>();

            if (map != null)
            {
                map.gameObject.SetActive(false);                
            }

            LoadGameLevel();
        }
        
        private void LoadGameLevel()
        {
            _loading.LoadScene("Game");
        }

        public void SetState(bool state)
        {
            _view.SetState(state);
        }
    }
}
