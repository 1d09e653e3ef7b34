// Stand-in for UnityEngine's AndroidJavaObject and AndroidJavaClass (engine not available here): no Java VM, every call answers the type's default.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected AndroidJavaObject() { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => default;
        public ReturnType GetStatic<ReturnType>(string fieldName) => default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
