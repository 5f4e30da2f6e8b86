// Stand-in for Stan's Assets' SA.Common.Pattern.Singleton<T>: the one object of a native plug-in's
// manager, found or created on first use and kept across scenes.
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T found;

        public static T Instance
        {
            get
            {
                if (found == null)
                {
                    found = FindObjectOfType<T>();
                }
                if (found == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    found = go.AddComponent<T>();
                }
                return found;
            }
        }

        public static T instance
        {
            get { return Instance; }
        }

        /// <summary>Answers as a native plug-in does: on a later frame, after the caller has listened.</summary>
        protected void NextFrame(System.Action answer)
        {
            StartCoroutine(Answer(answer));
        }

        System.Collections.IEnumerator Answer(System.Action answer)
        {
            yield return null;
            answer();
        }
    }
}
