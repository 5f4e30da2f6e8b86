// Stand-in for NGUI's UIScrollView: dragging moves the content (this transform) inside the panel's
// fixed view, along the allowed axes; let go, it glides on its momentum and, with
// MomentumAndSpring, springs back within the view, then reports onDragFinished.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
        Custom
    }

    public enum DragEffect
    {
        None,
        Momentum,
        MomentumAndSpring
    }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool disableDragIfFits;
    public bool iOSDragEmulation = true;
    public float momentumAmount = 35f;
    public OnDragNotification onDragFinished;
    public Vector3 currentMomentum = Vector3.zero;

    private UIPanel mPanel;
    private bool mPressed;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = GetComponent<UIPanel>();
            }
            return mPanel;
        }
    }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
    }

    /// <summary>
    /// The content's bounds in the panel's space, from the widgets under it.
    /// </summary>
    public Bounds bounds
    {
        get
        {
            UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
            if (widgets.Length == 0)
            {
                return new Bounds(Vector3.zero, Vector3.zero);
            }
            Bounds content = new Bounds(transform.InverseTransformPoint(widgets[0].worldCorners[0]), Vector3.zero);
            foreach (UIWidget widget in widgets)
            {
                foreach (Vector3 corner in widget.worldCorners)
                {
                    content.Encapsulate(transform.InverseTransformPoint(corner));
                }
            }
            return content;
        }
    }

    /// <summary>
    /// Whether dragging may move the content: always, unless disableDragIfFits is set and the
    /// content fits the view.
    /// </summary>
    protected virtual bool shouldMove
    {
        get
        {
            if (!disableDragIfFits)
            {
                return true;
            }
            Vector4 clip = panel.finalClipRegion;
            Vector3 size = bounds.size;
            return (canMoveHorizontally && size.x > clip.z) || (canMoveVertically && size.y > clip.w);
        }
    }

    public void Press(bool pressed)
    {
        mPressed = pressed;
        if (pressed)
        {
            currentMomentum = Vector3.zero;
            DisableSpring();
            return;
        }
        if (dragEffect == DragEffect.MomentumAndSpring)
        {
            RestrictWithinBounds();
        }
        if (onDragFinished != null)
        {
            onDragFinished();
        }
    }

    /// <summary>
    /// Moves the content by the drag delta of the current touch (UICamera.currentTouch).
    /// </summary>
    public virtual void Drag()
    {
        if (!enabled || !gameObject.activeInHierarchy || !shouldMove)
        {
            return;
        }
        Vector2 delta = UICamera.currentTouch.delta;
        Vector3 offset = new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f);
        if (dragEffect != DragEffect.None)
        {
            currentMomentum = Vector3.Lerp(currentMomentum, offset * momentumAmount * 0.01f, 0.67f);
        }
        MoveRelative(offset);
    }

    /// <summary>
    /// Moves the content, keeping the view where it is.
    /// </summary>
    public virtual void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        panel.clipOffset -= new Vector2(relative.x, relative.y);
    }

    /// <summary>
    /// Puts the content's top-left corner at the view's top-left corner.
    /// </summary>
    public void ResetPosition()
    {
        Bounds content = bounds;
        Vector4 clip = panel.finalClipRegion;
        float x = canMoveHorizontally ? (clip.x - clip.z * 0.5f) - content.min.x : 0f;
        float y = canMoveVertically ? (clip.y + clip.w * 0.5f) - content.max.y : 0f;
        currentMomentum = Vector3.zero;
        DisableSpring();
        MoveRelative(new Vector3(x, y, 0f));
    }

    public void DisableSpring()
    {
        SpringPanel spring = GetComponent<SpringPanel>();
        if (spring != null)
        {
            spring.enabled = false;
        }
    }

    /// <summary>
    /// Springs the content back so that it covers the view as far as it can.
    /// </summary>
    public void RestrictWithinBounds()
    {
        Bounds content = bounds;
        Vector4 clip = panel.finalClipRegion;
        Vector2 offset = new Vector2(
            canMoveHorizontally ? ConstrainOffset(content.min.x, content.max.x, clip.x - clip.z * 0.5f, clip.x + clip.z * 0.5f, true) : 0f,
            canMoveVertically ? ConstrainOffset(content.min.y, content.max.y, clip.y - clip.w * 0.5f, clip.y + clip.w * 0.5f, false) : 0f);
        if (offset.sqrMagnitude > 0.0001f)
        {
            SpringPanel.Begin(gameObject, transform.localPosition + new Vector3(offset.x, offset.y, 0f), 13f);
        }
    }

    /// <summary>
    /// How far the content [min, max] must move to cover the view [viewMin, viewMax]; content
    /// smaller than the view is aligned to its left (horizontal) or top (vertical) side.
    /// </summary>
    private static float ConstrainOffset(float min, float max, float viewMin, float viewMax, bool alignMin)
    {
        if (max - min < viewMax - viewMin)
        {
            return alignMin ? viewMin - min : viewMax - max;
        }
        if (min > viewMin)
        {
            return viewMin - min;
        }
        if (max < viewMax)
        {
            return viewMax - max;
        }
        return 0f;
    }

    protected virtual void LateUpdate()
    {
        if (mPressed || currentMomentum.sqrMagnitude < 0.0000001f)
        {
            if (!mPressed)
            {
                currentMomentum = Vector3.zero;
            }
            return;
        }
        MoveRelative(currentMomentum);
        currentMomentum *= (float)System.Math.Exp(-9f * Time.deltaTime);
    }
}
