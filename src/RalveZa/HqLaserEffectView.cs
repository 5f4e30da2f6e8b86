using System;
using System.Collections;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    /// <summary>
    /// The HQ laser striking a building: the laser of the strength fired (one effect a laser
    /// index) plays over the building, calls back at its impact, and ends.
    /// </summary>
    public class HqLaserEffectView : View
    {
        public GameObject[] laserEffects;
        public float impactDelay = 0.5f;
        public float effectDuration = 1.5f;

        public IEnumerator PlayEffectCoroutine(Vector3 targetPosition, Action onImpact, int laserIndex)
        {
            GameObject effect = laserEffects[Mathf.Clamp(laserIndex, 0, laserEffects.Length - 1)];
            transform.position = targetPosition;
            effect.SetActive(true);
            yield return new WaitForSeconds(impactDelay);
            if (onImpact != null)
            {
                onImpact();
            }
            yield return new WaitForSeconds(effectDuration - impactDelay);
            effect.SetActive(false);
        }
    }
}
