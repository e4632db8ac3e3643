// Stand-in for UnityEngine.AndroidJavaObject: a device with nothing installed; calls are taken and answer default/null unless a handler (the stand-in's JavaSide, set by tests) answers them.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public delegate object JavaCall(string className, string member, bool isStatic, Type returnType, object[] args);

        public static JavaCall JavaSide { get; set; }

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Answer<object>("<init>", false, args);
        }

        protected AndroidJavaObject(string className, bool isClass)
        {
            this.className = className;
        }

        public string className { get; private set; }

        protected T Answer<T>(string member, bool isStatic, object[] args)
        {
            JavaCall side = JavaSide;
            object result = side != null ? side(className, member, isStatic, typeof(T), args ?? new object[0]) : null;
            return result is T ? (T)result : default(T);
        }

        public void Call(string methodName, params object[] args) { Answer<object>(methodName, false, args); }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, false, args); }
        public void CallStatic(string methodName, params object[] args) { Answer<object>(methodName, true, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, true, args); }
        public T Get<T>(string fieldName) { return Answer<T>(fieldName, false, null); }
        public void Set<T>(string fieldName, T val) { Answer<object>(fieldName, false, new object[] { val }); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, true, null); }
        public void SetStatic<T>(string fieldName, T val) { Answer<object>(fieldName, true, new object[] { val }); }
        public void Dispose() { }
    }
}
