// Stand-in for NGUI's SpringPanel: while enabled, it springs its panel's position towards target and
// moves the panel's clip offset the other way, so the content moves inside a fixed view; once there,
// it disables itself and calls onFinished.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public static SpringPanel current;

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    /// <summary>
    /// Starts springing go's panel to pos, with a new spring if go has none; strong changes nothing
    /// here.
    /// </summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength, bool strong = false)
    {
        SpringPanel spring = go.GetComponent<SpringPanel>();
        if (spring == null)
        {
            spring = go.AddComponent<SpringPanel>();
        }
        spring.target = pos;
        spring.strength = strength;
        spring.onFinished = null;
        spring.enabled = true;
        return spring;
    }

    void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, 1f - (float)System.Math.Exp(-strength * Time.deltaTime));
        bool arrived = (after - target).sqrMagnitude < 0.0001f;
        if (arrived)
        {
            after = target;
        }
        transform.localPosition = after;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.clipOffset -= new Vector2(after.x - before.x, after.y - before.y);
        }
        if (arrived)
        {
            enabled = false;
            if (onFinished != null)
            {
                current = this;
                onFinished();
                current = null;
            }
        }
    }
}
