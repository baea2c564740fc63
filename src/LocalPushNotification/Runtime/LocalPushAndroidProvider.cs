// Stand-in for the device's notification scheduler: it keeps the pending notifications by id and logs them.
using System.Collections.Generic;
using Push.Local;
using UnityEngine;

namespace DefaultNamespace
{
    public class LocalPushAndroidProvider : IPushProvider
    {
        private readonly Dictionary<int, string> _pending = new Dictionary<int, string>();

        public void SendPush(int id, string title, string message, long startDelay, long repeatDelay, int repeatCount)
        {
            _pending[id] = title + ": " + message;
            Debug.Log($"[Push] {id} in {startDelay} s: {_pending[id]}");
        }

        public void CancelPush(int id)
        {
            _pending.Remove(id);
        }

        public void CancelAllPush()
        {
            _pending.Clear();
        }
    }
}
