/*
 * Counts overlapping colliders, so IsTrigger stays true until every collider that entered has
 * exited. For example, two enters followed by one exit leave it true.
 */
using UnityEngine;

namespace Survival.Widgets {
  public class BuilderTrigger : MonoBehaviour {
    public bool IsTrigger { get; private set; }
    
    private void OnTriggerEnter(Collider other) {
      Debug.Log("trigger enter = " + other.name);
      _triggerCount++;
      IsTrigger = true;
    }
    private void OnTriggerExit(Collider other) {
      Debug.Log("trigger exit = " + other.name);
      _triggerCount--;
      IsTrigger = _triggerCount > 0;
    }

    private bool _isTriggerStay;
    private int _triggerCount;
  }
}
