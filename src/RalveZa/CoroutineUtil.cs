using System.Collections;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Runs coroutines for code that is not a MonoBehaviour, on a runner object that survives
    /// scene loads.
    /// </summary>
    public static class CoroutineUtil
    {
        class CoroutineRunner : MonoBehaviour
        {
        }

        static CoroutineRunner runner;

        public static Coroutine StartCoroutine(IEnumerator routine)
        {
            if (runner == null)
            {
                var go = new GameObject("CoroutineUtil");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<CoroutineRunner>();
            }
            return runner.StartCoroutine(routine);
        }
    }
}
