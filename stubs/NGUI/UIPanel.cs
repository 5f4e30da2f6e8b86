// Stand-in for NGUI's UIPanel: the area its widgets show in (its clip region moved by clipOffset),
// with an alpha, depth and sorting order. It draws nothing; when a widget or caller marks it dirty,
// it raises onGeometryUpdated at the end of the frame, where NGUI would have rebuilt its geometry.
using UnityEngine;

public class UIPanel : UIRect
{
    public delegate void OnGeometryUpdated();

    public OnGeometryUpdated onGeometryUpdated;
    public int depth;
    public int sortingOrder;
    public Vector4 baseClipRegion;
    public Vector2 clipOffset;
    public Vector2 clipSoftness = new Vector2(4f, 4f);

    private float mAlpha = 1f;
    private bool mRebuild = true;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// The clip region in the panel's space, moved by clipOffset: centre x, y, then width and height.
    /// A panel that does not clip covers the screen.
    /// </summary>
    public Vector4 finalClipRegion
    {
        get
        {
            if (baseClipRegion.z <= 0f || baseClipRegion.w <= 0f)
            {
                return new Vector4(clipOffset.x, clipOffset.y, Screen.width, Screen.height);
            }
            return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w);
        }
    }

    public float width
    {
        get { return finalClipRegion.z; }
    }

    public float height
    {
        get { return finalClipRegion.w; }
    }

    public override Vector3[] localCorners
    {
        get
        {
            Vector4 clip = finalClipRegion;
            float left = clip.x - clip.z * 0.5f;
            float bottom = clip.y - clip.w * 0.5f;
            float right = left + clip.z;
            float top = bottom + clip.w;
            return new[] { new Vector3(left, bottom), new Vector3(left, top), new Vector3(right, top), new Vector3(right, bottom) };
        }
    }

    /// <summary>
    /// Whether any of the widget lies inside the panel's clip region.
    /// </summary>
    public bool IsVisible(UIWidget widget)
    {
        Vector3[] view = localCorners;
        float left = float.MaxValue, right = float.MinValue, bottom = float.MaxValue, top = float.MinValue;
        foreach (Vector3 corner in widget.worldCorners)
        {
            Vector3 local = cachedTransform.InverseTransformPoint(corner);
            left = Mathf.Min(left, local.x);
            right = Mathf.Max(right, local.x);
            bottom = Mathf.Min(bottom, local.y);
            top = Mathf.Max(top, local.y);
        }
        return right >= view[0].x && left <= view[2].x && top >= view[0].y && bottom <= view[2].y;
    }

    public void SetDirty()
    {
        mRebuild = true;
    }

    public void Refresh()
    {
        mRebuild = true;
    }

    public void RebuildAllDrawCalls()
    {
        mRebuild = true;
    }

    protected override void OnAnchor()
    {
    }

    void LateUpdate()
    {
        if (mRebuild)
        {
            mRebuild = false;
            if (onGeometryUpdated != null)
            {
                onGeometryUpdated();
            }
        }
    }
}
