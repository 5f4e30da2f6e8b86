// Stand-in for BestHTTP's HTTPUpdateDelegator: the hidden object whose Update hands the finished
// work of HTTPManager to the player loop, once a frame. With PlayerLoop.fixedTimeStep (tests), as
// the engine does for its own web transfers, the requests under way end before the frame goes on.
using UnityEngine;

namespace BestHTTP
{
    public class HTTPUpdateDelegator : MonoBehaviour
    {
        static HTTPUpdateDelegator instance;

        public static void CheckInstance()
        {
            if (instance == null)
            {
                var go = new GameObject("HTTP Update Delegator");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<HTTPUpdateDelegator>();
            }
        }

        void Update()
        {
            if (PlayerLoop.fixedTimeStep)
            {
                HTTPManager.WaitForRequests(System.TimeSpan.FromSeconds(10));
            }
            HTTPManager.OnUpdate();
        }
    }
}
