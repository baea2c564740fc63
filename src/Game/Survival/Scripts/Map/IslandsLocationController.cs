/*
 * Map location controller for the islands spot. It forwards attach, listen, position and state
 * calls to the LocationView bound under the id "Islands".
 */
using Acme.Gui.Interfaces;
using Survival.Map.Locations;
using UnityEngine;
using Zenject;

namespace Survival.Map
{
    public class IslandsLocationController : ILocation, IPanel
    {
        private readonly LocationView _view;

        /// <summary>
        /// The Inject Id must match the id under which the islands LocationView is bound.
        /// </summary>
        public IslandsLocationController([Inject(Id = "Islands")]LocationView view)
        {
            _view = view;
        }

        /// <summary>
        /// This Uid is the lookup key for the location, for example in IslandsManager.Find, and
        /// must stay unique among locations.
        /// </summary>
        public string Uid => "Islands";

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

        public void OnButton()
        {
        }

        /// <summary>
        /// The view sets its canvas animator's IsEnabled bool from this value.
        /// </summary>
        public void SetState(bool state)
        {
            _view.SetState(state);
        }
    }
}
