// Stand-in for CUDLR's Server, the in-game web server of the remote debug console: it registers the
// game's [Command] methods with Console when it awakes. It opens no port; commands reach the console
// through Console.Run.
using UnityEngine;

namespace CUDLR
{
    public class Server : MonoBehaviour
    {
        void Awake()
        {
            Console.RegisterCommands(typeof(Server).Assembly);
        }
    }
}
