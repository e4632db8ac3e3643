// Stand-in for UnityEngine.TextAsset: text or bytes held by an asset.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset() : this(string.Empty) { }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
        }

        public TextAsset(byte[] bytes)
        {
            m_Bytes = bytes == null ? new byte[0] : (byte[])bytes.Clone();
        }

        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }

        public override string ToString() { return text; }
    }
}
