// Stand-in for Unity's cameras, renderers, lights and canvases: they hold their values; the camera does real projection maths.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private Matrix4x4? _projection;

        // The camera tagged MainCamera among the loaded scenes' cameras, else the first one; while a scene installs,
        // its objects wait inactive for the host to wake them, and its camera counts.
        public static Camera main
        {
            get
            {
                var building = SceneManagement.SceneManager.Building;
                var cameras = FindObjectsOfType<Camera>(true).Where(c => c.enabled && (c.gameObject.activeInHierarchy
                    || building != null && c.gameObject.SceneData == building)).ToArray();
                // Falls back to any camera when none is tagged MainCamera, unlike Unity, which
                // then gives null.
                return cameras.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cameras.FirstOrDefault();
            }
        }

        public float fieldOfView { get; set; } = 60f;
        [SerializeField] private bool m_Orthographic;

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                // Rows: right, up and back (Unity's camera space looks down -z), each with its translation.
                var pos = transform.position;
                var rows = new[] { Axis(Vector3.right), Axis(Vector3.up), -Axis(Vector3.forward) };
                var m = new Matrix4x4();
                for (var r = 0; r < 3; r++)
                {
                    m[r] = rows[r].x;
                    m[r + 4] = rows[r].y;
                    m[r + 8] = rows[r].z;
                    m[r + 12] = -Vector3.Dot(rows[r], pos);
                }
                m[15] = 1f;
                return m;
            }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (_projection.HasValue)
                    return _projection.Value;
                float n = nearClipPlane, f = farClipPlane;
                var m = new Matrix4x4();
                if (orthographic)
                {
                    m[0] = 1f / (orthographicSize * aspect);
                    m[5] = 1f / orthographicSize;
                    m[10] = -2f / (f - n);
                    m[14] = -(f + n) / (f - n);
                    m[15] = 1f;
                }
                else
                {
                    var t = 1f / TanHalfFov;
                    m[0] = t / aspect;
                    m[5] = t;
                    m[10] = -(f + n) / (f - n);
                    m[14] = -2f * f * n / (f - n);
                    m[11] = -1f;
                }
                return m;
            }
            set => _projection = value;
        }

        /// <summary>
        /// Draws nothing, unlike Unity, which renders the view into the target texture or the
        /// screen.
        /// </summary>
        public void Render() { }

        /// <summary>
        /// Projects from the field of view or orthographic size, so a matrix assigned to
        /// projectionMatrix has no effect on this method, unlike Unity.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var d = position - transform.position;
            var depth = Vector3.Dot(d, Axis(Vector3.forward));
            var half = HalfHeight(depth);
            var x = (Vector3.Dot(d, Axis(Vector3.right)) / (half * aspect) + 1f) * 0.5f * pixelWidth;
            var y = (Vector3.Dot(d, Axis(Vector3.up)) / half + 1f) * 0.5f * pixelHeight;
            return new Vector3(x, y, depth);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var half = HalfHeight(position.z);
            var x = (position.x / pixelWidth * 2f - 1f) * half * aspect;
            var y = (position.y / pixelHeight * 2f - 1f) * half;
            return transform.position + Axis(Vector3.right) * x + Axis(Vector3.up) * y + Axis(Vector3.forward) * position.z;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            var far = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
            return new Ray(near, far - near);
        }

        private float TanHalfFov => (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0);

        private Vector3 Axis(Vector3 local) => transform.rotation * local;

        // Half the view's height at the given depth.
        private float HalfHeight(float depth) =>
            orthographic ? orthographicSize : TanHalfFov * (Mathf.Abs(depth) < 1e-6f ? 1e-6f : depth);
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// depth is ignored, unlike Unity, where it sets the bits of the depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public Material[] materials
        {
            // Clones only the array; the Material objects are shared, unlike Unity, whose getter
            // gives this renderer its own instantiated copies of the materials.
            get => (Material[])_materials.Clone();
            set => _materials = value != null ? (Material[])value.Clone() : new Material[0];
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public int positionCount
        {
            get => _positions.Length;
            set => System.Array.Resize(ref _positions, value);
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < _positions.Length)
                _positions[index] = position;
            else
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
