// Stand-in for UnityEngine.AndroidJavaClass: a Java class of a device with nothing installed (see AndroidJavaObject).
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
