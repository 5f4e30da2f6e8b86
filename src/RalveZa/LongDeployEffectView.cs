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

        /// <summary>
        /// Set by the unloader before StartEffect: where the effect leaves from and where it lands.
        /// </summary>
        public Transform startLocator;
        public Vector3 finalPosition;

        private IEnumerator Start()
        {
            yield return new WaitForSeconds(duration);
            done = true;
        }

        /// <summary>
        /// Carries the effect from the start locator to the final position over its duration.
        /// </summary>
        public void StartEffect()
        {
            StartCoroutine(Travel(startLocator != null ? startLocator.position : transform.position));
        }

        private IEnumerator Travel(Vector3 from)
        {
            for (float t = 0f; t < duration; t += Time.deltaTime)
            {
                transform.position = Vector3.Lerp(from, finalPosition, t / duration);
                yield return null;
            }
            transform.position = finalPosition;
        }
    }
}
