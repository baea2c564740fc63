/*
 * Map location controller for the boat island. It forwards attach, listen, position and state
 * calls to the LocationView bound under the id "BoatIsland".
 */
using Acme.Gui.Interfaces;
using Survival.Map.Locations;
using UnityEngine;
using Zenject;

namespace Survival.Map
{
    public class BoatLocationController : ILocation, IPanel
    {
        private readonly LocationView _view;

        /// <summary>
        /// The Inject Id selects which LocationView binding is passed in, so it must match the id
        /// used when the view was bound.
        /// </summary>
        public BoatLocationController([Inject(Id = "BoatIsland")]LocationView view)
        {
            _view = view;
        }

        /// <summary>
        /// Other code looks locations up by this Uid, for example IslandsManager.Find, so it has to
        /// stay unique among locations.
        /// </summary>
        public string Uid => "BoatIsland";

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
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        public Vector3 GetPosition()
        {
            return _view.GetPosition();
        }

        /// <summary>
        /// Passed to the view, which sets the IsEnabled bool on its canvas animator.
        /// </summary>
        public void SetState(bool state)
        {
            _view.SetState(state);
        }

        public void OnButton()
        {
        }
    }
}
