// Stand-in for Unity Standard Assets' BloomOptimized image effect, beside the project's own
// UnityStandardAssets.ImageEffects files: a component that is switched on and off and draws nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : MonoBehaviour
    {
    }
}
