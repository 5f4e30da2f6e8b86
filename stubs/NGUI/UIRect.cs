// Stand-in for NGUI's UIRect: the base of widgets and panels. It holds the four side anchors and
// places its rect from their targets, once on start, on enable or every frame as updateAnchors says.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public enum AnchorUpdate
    {
        OnEnable,
        OnUpdate,
        OnStart
    }

    /// <summary>
    /// One side's anchor: the side sits at relative (0 the target's left or bottom side, 1 its right
    /// or top side) of the target plus absolute units.
    /// </summary>
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;
        public UIRect rect;

        public AnchorPoint(float relative)
        {
            this.relative = relative;
        }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }

        /// <summary>
        /// The target's left, top, right and bottom sides in relativeTo's space; all four are the
        /// target's position when the target has no rect.
        /// </summary>
        public Vector3[] GetSides(Transform relativeTo)
        {
            if (rect != null)
            {
                return rect.GetSides(relativeTo);
            }
            Vector3 point = relativeTo != null ? relativeTo.InverseTransformPoint(target.position) : target.position;
            return new[] { point, point, point, point };
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);
    public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

    public abstract float alpha { get; set; }

    public abstract Vector3[] localCorners { get; }

    public Transform cachedTransform
    {
        get { return transform; }
    }

    public GameObject cachedGameObject
    {
        get { return gameObject; }
    }

    public UIRoot root
    {
        get { return NGUITools.FindInParents<UIRoot>(gameObject); }
    }

    /// <summary>
    /// The alpha this rect shows with: its own times that of the rect it sits in.
    /// </summary>
    public float finalAlpha
    {
        get
        {
            UIRect parent = cachedTransform.parent != null ? NGUITools.FindInParents<UIRect>(cachedTransform.parent) : null;
            return parent != null ? alpha * parent.finalAlpha : alpha;
        }
    }

    public bool isAnchored
    {
        get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
    }

    /// <summary>
    /// Corners in world space: bottom-left, top-left, top-right, bottom-right.
    /// </summary>
    public Vector3[] worldCorners
    {
        get
        {
            Vector3[] corners = localCorners;
            for (int i = 0; i < 4; i++)
            {
                corners[i] = cachedTransform.TransformPoint(corners[i]);
            }
            return corners;
        }
    }

    /// <summary>
    /// The middles of the left, top, right and bottom sides in relativeTo's space (world space when
    /// relativeTo is null).
    /// </summary>
    public Vector3[] GetSides(Transform relativeTo)
    {
        Vector3[] corners = worldCorners;
        Vector3[] sides =
        {
            (corners[0] + corners[1]) * 0.5f,
            (corners[1] + corners[2]) * 0.5f,
            (corners[2] + corners[3]) * 0.5f,
            (corners[3] + corners[0]) * 0.5f
        };
        if (relativeTo != null)
        {
            for (int i = 0; i < 4; i++)
            {
                sides[i] = relativeTo.InverseTransformPoint(sides[i]);
            }
        }
        return sides;
    }

    /// <summary>
    /// Anchors all four sides to go (none when go is null), with the relatives and absolutes they
    /// have, and places the rect there.
    /// </summary>
    public void SetAnchor(GameObject go)
    {
        SetAnchorTargets(go != null ? go.transform : null);
    }

    /// <summary>
    /// Anchors the sides to go's sides (left and bottom at its left and bottom, right and top at its
    /// right and top) at the given offsets, and places the rect there.
    /// </summary>
    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        leftAnchor.Set(0f, left);
        rightAnchor.Set(1f, right);
        bottomAnchor.Set(0f, bottom);
        topAnchor.Set(1f, top);
        SetAnchor(go);
    }

    protected void SetAnchorTargets(Transform target)
    {
        leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = target;
        ResetAnchors();
        UpdateAnchors();
    }

    public void ResetAnchors()
    {
        foreach (AnchorPoint anchor in new[] { leftAnchor, rightAnchor, bottomAnchor, topAnchor })
        {
            anchor.rect = anchor.target != null ? anchor.target.GetComponent<UIRect>() : null;
        }
    }

    public void UpdateAnchors()
    {
        if (isAnchored)
        {
            ResetAnchors();
            OnAnchor();
        }
    }

    /// <summary>
    /// Places this rect from the anchors that have a target; the other sides stay where they are.
    /// </summary>
    protected abstract void OnAnchor();

    public void ParentHasChanged()
    {
        ResetAnchors();
    }

    protected virtual void OnEnable()
    {
        if (updateAnchors == AnchorUpdate.OnEnable)
        {
            UpdateAnchors();
        }
    }

    protected virtual void Start()
    {
        UpdateAnchors();
    }

    protected virtual void Update()
    {
        if (updateAnchors == AnchorUpdate.OnUpdate)
        {
            UpdateAnchors();
        }
    }
}
