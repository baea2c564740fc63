using UnityEngine;

namespace Survival.Widgets {
  public class BuilderTrigger : MonoBehaviour {
    public bool IsTrigger { get; private set; }
    
    private void OnTriggerEnter(Collider other) {
      Debug.Log("trigger enter = " + other.name);
      IsTrigger = true;
    }
    private void OnTriggerExit(Collider other) {
      Debug.Log("trigger exit = " + other.name);
      IsTrigger = false;
    }

    private bool _isTriggerStay;
  }
}
