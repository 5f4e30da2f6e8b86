// Stand-in for NGUI's UIDrawCall: the render queue of the draw call a widget would be drawn in.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public int renderQueue = 3000;
    public Material dynamicMaterial;
}
