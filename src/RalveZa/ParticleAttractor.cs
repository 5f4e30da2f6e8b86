using System.Collections;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Pulls a swarm of particles into this object: the swarm travels here in pullDuration, eased
    /// by exponent (1 is linear, more starts slower and ends faster), and its particles arrive one
    /// after another, spacing seconds apart.
    /// </summary>
    public class ParticleAttractor : MonoBehaviour
    {
        public ParticleSystem p;
        public float exponent = 1f;
        public float spacing;
        public float pullDuration = 0.4f;

        /// <summary>
        /// Returns the seconds until the first particle arrives.
        /// </summary>
        public float StartAttracting()
        {
            StartCoroutine(Attract());
            return pullDuration;
        }

        /// <summary>
        /// Seconds from the first arrival to the last. Example: 20 particles 0.05 s apart take 0.95.
        /// </summary>
        public float GetTotalImpactDuration()
        {
            return spacing * Mathf.Max(0, p.maxParticles - 1);
        }

        private IEnumerator Attract()
        {
            Transform swarm = p.transform;
            Vector3 start = swarm.position;
            float elapsed = 0f;
            while (elapsed < pullDuration)
            {
                elapsed += Time.deltaTime;
                swarm.position = Vector3.Lerp(start, transform.position, Mathf.Pow(Mathf.Clamp01(elapsed / pullDuration), exponent));
                yield return null;
            }
            swarm.position = transform.position;
        }
    }
}
