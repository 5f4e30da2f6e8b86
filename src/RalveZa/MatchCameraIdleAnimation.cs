/*
 * Adds a slow random wobble to an assigned camera transform's local rotation using Perlin noise,
 * and disables itself when no transform is assigned.
 */
using UnityEngine;

namespace RalveZa
{
    public class MatchCameraIdleAnimation : MonoBehaviour
    {
        [SerializeField] private Transform cameraTransform;

        [SerializeField] private Vector3 amplitudes = new Vector3(0.5f, 1f, .25f);
        [SerializeField] private float frequency = 0.1f;

        private float noiseOffsetX;
        private float noiseOffsetY;
        private float noiseOffsetZ;

        private float elapsedTime;

        private void OnEnable()
        {
            if (cameraTransform == null)
            {
                enabled = false;
                return;
            }

            // Each axis reads its own random row of the noise field, so the three angles drift
            // independently of each other.
            noiseOffsetX = Random.Range(0f, 1000f);
            noiseOffsetY = Random.Range(0f, 1000f);
            noiseOffsetZ = Random.Range(0f, 1000f);

            elapsedTime = 0f;
        }

        private void Update()
        {

            elapsedTime += Time.deltaTime * frequency;

            float noiseX = Mathf.PerlinNoise(elapsedTime, noiseOffsetX);
            float noiseY = Mathf.PerlinNoise(elapsedTime, noiseOffsetY);
            float noiseZ = Mathf.PerlinNoise(elapsedTime, noiseOffsetZ);
            
            // Maps noise in 0–1 to ±amplitude degrees; for example, noise 0.75 on Y with amplitude
            // 1 gives 0.5 degrees.
            float offsetX = Mathf.Lerp(-amplitudes.x, amplitudes.x, noiseX);
            float offsetY = Mathf.Lerp(-amplitudes.y, amplitudes.y, noiseY);
            float offsetZ = Mathf.Lerp(-amplitudes.z, amplitudes.z, noiseZ);
            
            cameraTransform.localRotation = Quaternion.Euler(offsetX, offsetY, offsetZ);
        }
    }
}
