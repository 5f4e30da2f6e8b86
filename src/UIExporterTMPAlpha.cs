/*
 * Requires a UIWidget and a TextMeshPro on the same object and stores one alpha value set by a 0
 * to 1 inspector slider.
 */
using UnityEngine;


[RequireComponent(typeof(UIWidget))]
[RequireComponent(typeof(TMPro.TextMeshPro))]
public class UIExporterTMPAlpha : MonoBehaviour
{
    [Range(0f, 1f)]
    public float alpha;
}
