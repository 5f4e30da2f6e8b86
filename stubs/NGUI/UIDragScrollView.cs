// Stand-in for NGUI's UIDragScrollView: presses and drags on its GameObject drag the scroll view
// it belongs to.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    private UIScrollView target
    {
        get
        {
            if (scrollView == null)
            {
                scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
            }
            return scrollView;
        }
    }

    void OnPress(bool pressed)
    {
        if (enabled && target != null)
        {
            target.Press(pressed);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (enabled && target != null)
        {
            target.Drag();
        }
    }
}
