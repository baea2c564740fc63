/*
 * Plays clips through the required AudioSource with PlayOneShot, so clips can overlap, and records
 * the name of the last clip started. A null clip is ignored and leaves ClipName unchanged.
 */
using UnityEngine;

namespace Other
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioPlayer : MonoBehaviour
    {
        [SerializeField]
        private AudioClip _consume;

        private AudioSource _source;
        
        public void Awake()
        {
            _source = GetComponent<AudioSource>();
        }

        public string ClipName { get; private set; }

        /// <summary>
        /// Reflects the whole source, so it is true while any one-shot clip is still playing.
        /// </summary>
        public bool IsPlay => _source.isPlaying;

        public void Play(AudioClip clip)
        {
            if (clip != null)
            {
                ClipName = clip.name;
                _source.PlayOneShot(clip);
            }
        }
       
        public void PlayConsume() {
            Play(_consume);
        }
    }
}
