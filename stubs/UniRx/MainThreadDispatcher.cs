// Stand-in for UniRx's MainThreadDispatcher: the hidden object on which the operators that wait
// for frames or for the web (DelayFrame, ObservableWWW) run their coroutines.
using System.Collections;
using UnityEngine;

namespace UniRx
{
    public class MainThreadDispatcher : MonoBehaviour
    {
        static MainThreadDispatcher instance;

        public static Coroutine SendStartCoroutine(IEnumerator routine)
        {
            if (instance == null)
            {
                var go = new GameObject("MainThreadDispatcher");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<MainThreadDispatcher>();
            }
            return instance.StartCoroutine(routine);
        }
    }
}
