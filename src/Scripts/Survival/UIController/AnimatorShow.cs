/*
 * Fires the Show animator trigger when the QuestStartUid observer reports a quest uid listed in
 * Uids. It remembers that match, so OnEnable fires Show again when the object is re-enabled. Any
 * other uid clears the flag without firing a hide trigger.
 */
using System.Linq;
using Observer;
using Observer.Interfaces;
using UnityEngine;
using Zenject;

namespace Survival.UIController
{
    [RequireComponent(typeof(Animator))]
    public class AnimatorShow : MonoBehaviour
    {
        private Animator _animator;
        [SerializeField] private string[] Uids;

        [Inject] private ObserverManager _observerManager;

        private IObserverLite<string> _state;

        private bool _show;

        private void Start()
        {
            _animator = GetComponent<Animator>();

            _state = _observerManager.GetObserver<string>("QuestStartUid");
            // The handler is attached in Start, so updates sent before this object's first frame
            // are not received.
            _state.Update += StateOnUpdate;
        }

        private void StateOnUpdate(string questUid)
        {
            if (Uids.Any(f => f == questUid))
            {
                _show = true;
                _animator.SetTrigger("Show");
            }
            else
            {
                _show = false;
            }
        }

        private void OnEnable()
        {
            if (_show)
            {
                _animator.SetTrigger("Show");
            }
        }
    }
}
