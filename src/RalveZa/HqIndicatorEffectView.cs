using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// The idle effect over an HQ, which knows the player owning the HQ.
    /// </summary>
    public class HqIndicatorEffectView : MonoBehaviour
    {
        public string playerId;
    }
}
