// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaObject, AndroidJavaClass) and SystemInfo: there is no device here, so every Java call is logged and answers default.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A Java object on a device; here none exists: calls and field reads are logged and return default(T).</summary>
    public partial class AndroidJavaObject : IDisposable
    {
        public string ClassName { get; }
        public AndroidJavaObject(string className, params object[] args) { ClassName = className; Log("new", args); }

        internal void Log(string what, object[] args) => Debug.Log("AndroidJava " + ClassName + "." + what + "(" + string.Join(", ", (args ?? Array.Empty<object>()).Select(a => a?.ToString() ?? "null")) + ") - no device: nothing runs");

        public void Call(string methodName, params object[] args) => Log(methodName, args);
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { Log(methodName, args); return default; }
        public void CallStatic(string methodName, params object[] args) => Log(methodName, args);
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { Log(methodName, args); return default; }
        public FieldType Get<FieldType>(string fieldName) { Log("get " + fieldName, null); return default; }
        public FieldType GetStatic<FieldType>(string fieldName) { Log("get " + fieldName, null); return default; }
        public void Set<FieldType>(string fieldName, FieldType val) => Log("set " + fieldName, new object[] { val });
        public void SetStatic<FieldType>(string fieldName, FieldType val) => Log("set " + fieldName, new object[] { val });
        public void Dispose() { }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>The machine the game runs on.</summary>
    public static partial class SystemInfo
    {
        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
        public static string deviceModel => Environment.MachineName;
        /// <summary>Memory in megabytes.</summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
    }
}
