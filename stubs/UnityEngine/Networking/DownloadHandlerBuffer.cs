// Stand-in for UnityEngine.Networking.DownloadHandlerBuffer.
namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
