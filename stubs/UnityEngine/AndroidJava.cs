// Stand-in of the Unity engine (not rebuilt): the bridge to Android's Java. There is no Java VM here:
// the objects hold their class name and every call answers nothing (null or the type's default).
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className) { this.className = className; }
        internal readonly string className;

        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
