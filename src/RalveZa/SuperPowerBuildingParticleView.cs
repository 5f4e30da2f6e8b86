using System.Collections;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// The particles a super power sends from its building to its target: the enemy's variant for
    /// an enemy's power. Run flies them there and returns once they arrive.
    /// </summary>
    public class SuperPowerBuildingParticleView : MonoBehaviour
    {
        public GameObject particles;
        public GameObject enemyParticles;
        public float flightDuration = 0.75f;

        private Vector3 sourcePosition;
        private Vector3 targetPosition;

        public void Init(Vector3 sourcePosition, Vector3 targetPosition, bool useEnemyParticles)
        {
            this.sourcePosition = sourcePosition;
            this.targetPosition = targetPosition;
            particles.SetActive(!useEnemyParticles);
            enemyParticles.SetActive(useEnemyParticles);
            transform.position = sourcePosition;
        }

        public IEnumerator Run()
        {
            float elapsed = 0f;
            while (elapsed < flightDuration)
            {
                elapsed += Time.deltaTime;
                transform.position = Vector3.Lerp(sourcePosition, targetPosition, elapsed / flightDuration);
                yield return null;
            }
            transform.position = targetPosition;
        }
    }
}
