/*
 * Loops this object between the world origin and a point _height above it. Whenever no sequence is
 * playing, Update starts an ease-in move up and an ease-out move back, each lasting _duration
 * seconds. When the sequence completes, Reset clears the flag, so the next frame starts the loop
 * again.
 */
using DG.Tweening;
using UnityEngine;

namespace Survival.Components
{
    public class MapRaftMovement : MonoBehaviour
    {
        [SerializeField]
        private float _duration;

        private bool _playing;
        
        private Sequence _move;
        
        [SerializeField]
        private float _height;

        private void Update()
        {
            if (_playing)
            {
                return;
            }

            _playing = true;
            _move = DOTween.Sequence()
                .Append(transform.gameObject.transform.DOMove(new Vector3(0f,_height,0f),_duration).SetEase(Ease.InCubic))
                .Append(transform.gameObject.transform.DOMove(new Vector3(0f,0f,0f),_duration).SetEase(Ease.OutCubic))
                .OnComplete(Reset);

        }

        public void Reset()
        {
            _playing = false;
        }
    }
}
