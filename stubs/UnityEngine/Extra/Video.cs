// Stand-in for Unity's VideoPlayer: a video "plays" for its clip's length (a second without a clip) as frames pass, then ends.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; set; }
    }

    public class VideoPlayer : Behaviour
    {
        private float _end = -1f;
        private Camera _targetCamera;

        public VideoClip clip { get; set; }
        public bool isPlaying => Time.time < _end;

        // As a blank scene would have it: the scene's camera, else a camera of its own.
        public Camera targetCamera
        {
            // Unity's targetCamera is null until set; this one finds or makes one.
            get
            {
                if (_targetCamera)
                    return _targetCamera;
                _targetCamera = Camera.main;
                if (!_targetCamera)
                {
                    var go = GameObject.CreateAsset("Camera", false);
                    go.transform.SetParent(transform, false);
                    _targetCamera = go.AddComponent<Camera>();
                }
                return _targetCamera;
            }
            set => _targetCamera = value;
        }

        public void Play()
        {
            _end = Time.time + (clip != null && clip.length > 0 ? (float)clip.length : 1f);
        }

        public void Stop()
        {
            _end = -1f;
        }
    }
}
