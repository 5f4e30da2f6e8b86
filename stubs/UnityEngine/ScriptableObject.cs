// Stand-in of the Unity engine (not rebuilt): UnityEngine.ScriptableObject, a script's data asset.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {

        // Awake and OnEnable run on creation, as in Unity.
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }
    }
}
