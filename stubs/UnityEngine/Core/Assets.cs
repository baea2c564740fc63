// Stand-in for Unity's asset types: ScriptableObject, TextAsset and blank art placeholders.
using System;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type) => Create(type, null);

        // Makes the instance, lets `load` fill its data, then sends Awake and OnEnable as Unity does.
        internal static ScriptableObject Create(Type type, Action<ScriptableObject> load)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            load?.Invoke(so);
            Engine.SendMessage(so, "Awake");
            Engine.SendMessage(so, "OnEnable");
            return so;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { _bytes = bytes; }

        public string text => Encoding.UTF8.GetString(_bytes);
        public byte[] bytes => _bytes;
        public override string ToString() => text;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private byte[] _data = new byte[0];

        internal Texture2D() { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        private Color[] _pixels;

        private Color[] Pixels => _pixels ?? (_pixels = new Color[width * height]);

        public Color[] GetPixels() => (Color[]) Pixels.Clone();

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
                Pixels[y * width + x] = color;
        }

        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>
        /// Unlike Unity, which encodes the texture's pixels, this returns whatever bytes LoadImage
        /// last stored, or an empty array.
        /// </summary>
        public byte[] EncodeToPNG() => _data;
        public byte[] EncodeToJPG() => _data;
        public byte[] EncodeToJPG(int quality) => _data;

        /// <summary>
        /// Only stores the bytes and reports whether any were given; Unity decodes them, resizes
        /// the texture and returns false on bad data, but here width, height and pixels stay
        /// unchanged.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            _data = data ?? new byte[0];
            return _data.Length > 0;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; name = source.name; }
        internal Material() { }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Mesh : Object { }

    public class Font : Object { }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }
}
