// Unity 替身 (stand-in): not the real engine.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>只读本地文件：file:// 地址和本地路径立即读完；其它地址以错误结束</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] m_Bytes;
        Texture2D m_Texture;

        public WWW(string url)
        {
            this.url = url;
            try
            {
                string path = LocalPath(url);
                if (path == null) error = "Cannot connect to destination host";
                else if (!File.Exists(path)) error = "Cannot find the file: " + path;
                else m_Bytes = File.ReadAllBytes(path);
            }
            catch (Exception ex) { error = ex.Message; }
        }

        static string LocalPath(string url)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                return Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.IsFile ? uri.LocalPath : url.Substring(7);
            if (url.Contains("://")) return null;
            return url;
        }

        public string url { get; }
        public string error { get; }
        public bool isDone => true;
        public float progress => 1f;
        public override bool keepWaiting => false;
        public byte[] bytes => m_Bytes ?? new byte[0];
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null) { m_Texture = new Texture2D(2, 2); m_Texture.LoadImage(m_Bytes); }
                return m_Texture;
            }
        }
        /// <summary>
        /// Unity's WWW decodes the downloaded audio; this gives a clip with only a name taken from
        /// the url, and the read bytes go unused.
        /// </summary>
        public AudioClip GetAudioClip() => new AudioClip { m_Name = Path.GetFileNameWithoutExtension(url) };
        public void Dispose() { }
    }
}
