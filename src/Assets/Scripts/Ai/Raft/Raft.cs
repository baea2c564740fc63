/*
 * Places a raft a set distance behind the player and slightly under water, tweens it to a closer
 * end point, and on Destroy sinks and deactivates it.
 */
using DG.Tweening;
using UnityEngine;

namespace Survival.Ai.Raft
{
    public class Raft : MonoBehaviour
    {
        [SerializeField] private float _startDistanceFromPlayer;
        [SerializeField] private float _endDistanceFromPlayer;
        [SerializeField] private float _timeForMoved;

        [SerializeField] private float _depthForSink;
        [SerializeField] private float _timeToSink;
        
        [Header("Enemies")]
        [SerializeField] private GameObject[] _enemiesPrefab;
        
        private bool IsMove;
        private Vector3 _endPosition;
        
        public void Initialiaze(Vector3 playerPosition)
        {
            // Ignored while the raft is moving; the completion of Destroy clears IsMove so the
            // raft can be placed again.
            if (IsMove) return;

            IsMove = false;
            // Both points lie on the player's back axis, 0.75 below the player: a start distance
            // of 20 and an end distance of 5 place the raft 20 units back and move it to 5 units
            // back.
            _endPosition = playerPosition + Vector3.back * _endDistanceFromPlayer 
                                          + new Vector3(0, -0.75f, 0);
            gameObject.transform.position = playerPosition + Vector3.back * _startDistanceFromPlayer 
                                                           + new Vector3(0, -0.75f, 0);
            gameObject.SetActive(true);
        }

        public void Move(System.Action endMove)
        {
            IsMove = true;
            // endMove runs only after the full tween time, once the raft reaches the end point.
            transform.DOMove(_endPosition, _timeForMoved).OnComplete(endMove.Invoke);
        }

        public void Destroy()
        {
            transform.DOMove(transform.position 
                             + new Vector3(0, -_depthForSink, 0), _timeToSink).OnComplete(() =>
            {
                IsMove = false;
                gameObject.SetActive(false);
            });
        }

        public Vector3 GetPosition()
        {
            return transform.position;
        }
    }
}
