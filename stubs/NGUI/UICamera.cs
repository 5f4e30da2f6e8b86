// Stand-in for NGUI's UICamera: the event system of the UI cameras. No touch screen or mouse feeds
// it here; Notify delivers an event as NGUI would: to the matching delegate, and, unless
// inputOverride is set, as a message to the GameObject (UIButton's and UIToggle's OnClick, ...).
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ControlScheme
    {
        Mouse,
        Touch,
        Controller
    }

    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);

    /// <summary>
    /// A touch or the mouse: where it is, and how far it moved since the last event.
    /// </summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
    }

    public static bool inputOverride;
    public static VoidDelegate onClick;
    public static VoidDelegate onDoubleClick;
    public static BoolDelegate onHover;
    public static BoolDelegate onPress;
    public static BoolDelegate onSelect;
    public static FloatDelegate onScroll;
    public static VectorDelegate onDrag;
    public static VoidDelegate onDragStart;
    public static ObjectDelegate onDragOver;
    public static ObjectDelegate onDragOut;
    public static VoidDelegate onDragEnd;

    public static ControlScheme currentScheme = ControlScheme.Touch;
    public static GameObject hoveredObject;
    public static MouseOrTouch currentTouch = new MouseOrTouch();

    public static Vector2 lastTouchPosition
    {
        get { return currentTouch.pos; }
        set { currentTouch.pos = value; }
    }

    public static bool IsHighlighted(GameObject go)
    {
        return go != null && hoveredObject == go;
    }

    /// <summary>
    /// Delivers the event funcName ("OnClick", "OnPress", "OnDrag", ...) with its argument to go.
    /// </summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null)
        {
            return;
        }
        switch (funcName)
        {
            case "OnHover":
                if ((bool)obj)
                {
                    hoveredObject = go;
                }
                else if (hoveredObject == go)
                {
                    hoveredObject = null;
                }
                if (onHover != null) onHover(go, (bool)obj);
                break;
            case "OnClick":
                if (onClick != null) onClick(go);
                break;
            case "OnDoubleClick":
                if (onDoubleClick != null) onDoubleClick(go);
                break;
            case "OnPress":
                if (onPress != null) onPress(go, (bool)obj);
                break;
            case "OnSelect":
                if (onSelect != null) onSelect(go, (bool)obj);
                break;
            case "OnScroll":
                if (onScroll != null) onScroll(go, (float)obj);
                break;
            case "OnDrag":
                currentTouch.delta = (Vector2)obj;
                if (onDrag != null) onDrag(go, (Vector2)obj);
                break;
            case "OnDragStart":
                if (onDragStart != null) onDragStart(go);
                break;
            case "OnDragOver":
                if (onDragOver != null) onDragOver(go, (GameObject)obj);
                break;
            case "OnDragOut":
                if (onDragOut != null) onDragOut(go, (GameObject)obj);
                break;
            case "OnDragEnd":
                if (onDragEnd != null) onDragEnd(go);
                break;
        }
        if (!inputOverride)
        {
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
    }
}
