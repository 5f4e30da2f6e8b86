using System.Collections;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// The effect of a long-distance unload: it plays for its duration, then reports done.
    /// </summary>
    public class LongDeployEffectView : MonoBehaviour
    {
        public float duration = 1.0f;

        public bool done { get; private set; }

        private IEnumerator Start()
        {
            yield return new WaitForSeconds(duration);
            done = true;
        }
    }
}
