// Stand-in for UnityEngine.Networking.UploadHandlerRaw.
namespace UnityEngine.Networking
{
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            m_Data = data == null ? new byte[0] : (byte[])data.Clone();
        }
    }
}
