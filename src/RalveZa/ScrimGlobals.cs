using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Layout values shared by the UI, such as the margin kept on each side of very wide screens.
    /// </summary>
    public class ScrimGlobals : MonoBehaviour
    {
        public float iPhoneXMargin = 44f;
    }
}
