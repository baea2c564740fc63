/*
 * Turns a sprite to face the player's position, taken at height zero, on Start, on every enable
 * and then every two seconds. The player is found once by the "Player" tag in Awake. If it is
 * missing, an error is logged, no coroutine starts and LookAt does nothing.
 */
using UnityEngine;

namespace Survival.Islands.View
{
    public class IslandSprite : MonoBehaviour
    {
        private Transform _player;

        private void Awake()
        {
            var player = GameObject.FindGameObjectWithTag("Player");

            if (player == null)
            {
                Debug.LogErrorFormat("[{0}]| player == null", GetType());
                return;
            }

            _player = player.transform;

            // The coroutine starts only here, so it is not restarted by OnEnable after the
            // GameObject has been deactivated.
            StartCoroutine(RareUpdate());
        }

        private System.Collections.IEnumerator RareUpdate()
        {
            if (_player == null)
            {
                yield return null; // if player not exist
            }

            while (true)
            {
                LookAt();
                yield return new WaitForSeconds(2);
            }
        }

        private void Start()
        {
            LookAt();
        }

        private void OnEnable()
        {
            LookAt();
        }

        private void LookAt()
        {
            if (_player == null) return;


            var point = new Vector3(_player.position.x, 0, _player.position.z);


            transform.LookAt(point);
        }
    }
}
