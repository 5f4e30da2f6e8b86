// Stand-in for NGUI's UIWidget: a rect of width by height around its pivot, with a colour, depth
// and alpha, inside the nearest UIPanel. Nothing is drawn: marking it changed asks its panel to
// rebuild, which raises the panel's onGeometryUpdated.
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    public enum AspectRatioSource
    {
        Free,
        BasedOnWidth,
        BasedOnHeight
    }

    public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols);

    public OnPostFillCallback onPostFill;
    public Pivot pivot = Pivot.Center;
    public int depth;
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;
    [System.NonSerialized] public UIDrawCall drawCall;

    private Color mColor = Color.white;
    private int mWidth = 100;
    private int mHeight = 100;
    private UIPanel mPanel;
    private bool mIsVisibleByAlpha = true;
    private bool mIsVisibleByPanel = true;

    public Color color
    {
        get { return mColor; }
        set
        {
            mColor = value;
            MarkAsChanged();
        }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set
        {
            mColor.a = value;
            MarkAsChanged();
        }
    }

    public int width
    {
        get { return mWidth; }
        set { SetDimensions(value, keepAspectRatio == AspectRatioSource.BasedOnWidth ? Mathf.RoundToInt(value / aspectRatio) : mHeight); }
    }

    public int height
    {
        get { return mHeight; }
        set { SetDimensions(keepAspectRatio == AspectRatioSource.BasedOnHeight ? Mathf.RoundToInt(value * aspectRatio) : mWidth, value); }
    }

    public Vector2 localSize
    {
        get { return new Vector2(mWidth, mHeight); }
    }

    /// <summary>
    /// Where the pivot sits in the rect: (0, 0) at the bottom-left corner, (1, 1) at the top-right.
    /// </summary>
    public Vector2 pivotOffset
    {
        get
        {
            int index = (int)pivot;
            return new Vector2((index % 3) * 0.5f, 1f - (index / 3) * 0.5f);
        }
    }

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
            }
            return mPanel;
        }
    }

    public Vector3 localCenter
    {
        get
        {
            Vector3[] corners = localCorners;
            return (corners[0] + corners[2]) * 0.5f;
        }
    }

    public Vector3 worldCenter
    {
        get { return cachedTransform.TransformPoint(localCenter); }
    }

    public bool isVisible
    {
        get { return mIsVisibleByAlpha && mIsVisibleByPanel && enabled && gameObject.activeInHierarchy && finalAlpha > 0.001f; }
    }

    public override Vector3[] localCorners
    {
        get
        {
            Vector2 offset = pivotOffset;
            float left = -offset.x * mWidth;
            float bottom = -offset.y * mHeight;
            float right = left + mWidth;
            float top = bottom + mHeight;
            return new[] { new Vector3(left, bottom), new Vector3(left, top), new Vector3(right, top), new Vector3(right, bottom) };
        }
    }

    /// <summary>
    /// Sets the size, no smaller than 2 by 2, keeping the pivot where it is.
    /// </summary>
    public void SetDimensions(int w, int h)
    {
        mWidth = Mathf.Max(w, 2);
        mHeight = Mathf.Max(h, 2);
        if (keepAspectRatio == AspectRatioSource.Free)
        {
            aspectRatio = (float)mWidth / mHeight;
        }
        MarkAsChanged();
    }

    public void MarkAsChanged()
    {
        if (panel != null)
        {
            panel.SetDirty();
        }
    }

    public virtual void MakePixelPerfect()
    {
        Vector3 position = cachedTransform.localPosition;
        cachedTransform.localPosition = new Vector3(Mathf.Round(position.x), Mathf.Round(position.y), Mathf.Round(position.z));
    }

    /// <summary>
    /// Anchors all four sides to t (none when t is null), with the relatives and absolutes they have,
    /// and places the widget there.
    /// </summary>
    public void SetAnchor(Transform t)
    {
        SetAnchorTargets(t);
    }

    /// <summary>
    /// Whether NGUI's last check found the widget visible: not faded out, and inside its panel.
    /// </summary>
    public bool UpdateVisibility(bool visibleByAlpha, bool visibleByPanel)
    {
        bool changed = mIsVisibleByAlpha != visibleByAlpha || mIsVisibleByPanel != visibleByPanel;
        mIsVisibleByAlpha = visibleByAlpha;
        mIsVisibleByPanel = visibleByPanel;
        return changed;
    }

    protected override void OnAnchor()
    {
        Transform parent = cachedTransform.parent;
        Vector3 position = cachedTransform.localPosition;
        Vector2 offset = pivotOffset;
        float left = position.x - offset.x * mWidth;
        float bottom = position.y - offset.y * mHeight;
        float right = left + mWidth;
        float top = bottom + mHeight;
        left = AnchoredSide(leftAnchor, parent, true, left);
        right = AnchoredSide(rightAnchor, parent, true, right);
        bottom = AnchoredSide(bottomAnchor, parent, false, bottom);
        top = AnchoredSide(topAnchor, parent, false, top);
        mWidth = Mathf.Max(Mathf.RoundToInt(right - left), 2);
        mHeight = Mathf.Max(Mathf.RoundToInt(top - bottom), 2);
        cachedTransform.localPosition = new Vector3(left + offset.x * mWidth, bottom + offset.y * mHeight, position.z);
    }

    /// <summary>
    /// Where an anchored side goes: between the target's two sides on that axis, at the anchor's
    /// relative, plus its absolute; current when the anchor has no target.
    /// </summary>
    private static float AnchoredSide(AnchorPoint anchor, Transform parent, bool horizontal, float current)
    {
        if (anchor.target == null)
        {
            return current;
        }
        Vector3[] sides = anchor.GetSides(parent);
        float between = horizontal ? Mathf.Lerp(sides[0].x, sides[2].x, anchor.relative) : Mathf.Lerp(sides[3].y, sides[1].y, anchor.relative);
        return between + anchor.absolute;
    }
}
