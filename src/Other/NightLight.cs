/*
 * Subscribes to the shared DayState observable with id Day and keeps the object active only at
 * night. Start applies the current value at once, because the event fires only on later SetValue
 * calls. The subscription lasts while the object is inactive, so it can re-enable itself, and is
 * removed on destroy.
 */
using Observer;
using Observer.Interfaces;
using Other.Enums;
using UnityEngine;
using Zenject;

namespace Other
{
    public class NightLight : MonoBehaviour
    {
        [Inject] private ObserverManager _observerManager;
        
        private IObserverLite<DayState> _isDay;
        
        private void Start()
        {
            if (_observerManager == null)
                return;
            
            _isDay = _observerManager.GetObserver<DayState>("Day");
            _isDay.Update += IsDayOnUpdate;
            IsDayOnUpdate(_isDay.Value);
        }

        protected virtual void IsDayOnUpdate(DayState state)
        {
            gameObject.SetActive(state == DayState.Night);
        }

        private void OnDestroy()
        {
            if (_isDay != null)
                _isDay.Update -= IsDayOnUpdate;
        }
    }
}
