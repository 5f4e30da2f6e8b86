// Stand-in for NGUI's AnimatedAlpha: gives its alpha, set by an animation or a caller, to the widget
// and panel on its GameObject each frame.
using UnityEngine;

public class AnimatedAlpha : MonoBehaviour
{
    [Range(0f, 1f)]
    public float alpha = 1f;

    void LateUpdate()
    {
        foreach (UIRect rect in GetComponents<UIRect>())
        {
            rect.alpha = alpha;
        }
    }
}
