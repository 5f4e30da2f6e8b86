// Stand-in for Cartoon FX's CFX_AutoDestructShuriken: destroys its GameObject once the particle
// system on it is no longer alive.
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine(CheckIfAlive());
    }

    IEnumerator CheckIfAlive()
    {
        ParticleSystem particles = GetComponent<ParticleSystem>();
        while (particles != null && particles.IsAlive())
        {
            yield return new WaitForSeconds(0.5f);
        }
        Destroy(gameObject);
    }
}
