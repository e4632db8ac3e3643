// Stand-in for AOT.MonoPInvokeCallbackAttribute: marks methods that native code calls back.
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
            this.type = type;
        }

        public Type type { get; private set; }
    }
}
