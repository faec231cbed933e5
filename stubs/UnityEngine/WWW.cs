// Stands in for UnityEngine.WWW: reads the local file a file:// URL names; done a frame later.
using System;
using System.IO;

namespace UnityEngine
{
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] m_bytes;
        readonly string m_error;
        readonly int m_doneFrame;

        public WWW(string url)
        {
            m_doneFrame = Time.frameCount + 1;
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : null;
            if (path != null && File.Exists(path))
            {
                m_bytes = File.ReadAllBytes(path);
            }
            else
            {
                m_bytes = new byte[0];
                m_error = path == null ? "Cannot connect to destination host" : "Couldn't open file " + path;
            }
        }

        public bool isDone => Time.frameCount >= m_doneFrame;
        public override bool keepWaiting => !isDone;

        /// <summary>null on success.</summary>
        public string error => m_error;

        /// <summary>A new texture each call; Unity's 8x8 stand-in image when the bytes are no image.</summary>
        public Texture2D texture => Texture2D.Decode(m_bytes, "") ?? new Texture2D(8, 8);
        public Texture2D textureNonReadable => texture;

        public void Dispose()
        {
        }
    }
}
