/*
 * Holds a reference to an intro spline component and has no behavior of its own.
 */
using UnityEngine;

namespace RalveZa
{
    public class GarageSceneBrickControls : MonoBehaviour
    {
        public NURBSplineComponent introCurve;
    }
}
