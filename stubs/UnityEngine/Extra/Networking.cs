// Stand-in for Unity's web requests: there is no network here, so a remote request completes at once with a connection error; file:// URLs read the local file.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWWForm { }

    public class WWW : IDisposable
    {
        internal const string NoConnection = "Cannot connect to destination host";

        public WWW(string url)
        {
            var path = url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : null;
            if (path != null && File.Exists(path))
                bytes = File.ReadAllBytes(path);
            else
                error = path != null ? "Cannot read file: " + path : NoConnection;
        }

        public bool isDone => true;
        public string error { get; }
        public byte[] bytes { get; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);

        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(2, 2);
                texture.LoadImage(bytes);
                return texture;
            }
        }

        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public virtual string text => "";
    }

    /// <summary>
    /// Its text stays empty, unlike Unity's, which holds the downloaded body as a string.
    /// </summary>
    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isHttpError => false;

        /// <summary>
        /// formData is ignored, so the request carries no body, unlike Unity, which posts the
        /// form's fields.
        /// </summary>
        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, "POST");

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            error = WWW.NoConnection;
            isDone = true;
            var operation = new UnityWebRequestAsyncOperation();
            operation.Finish();
            return operation;
        }

        public void Dispose() { }
    }
}
