// Stand-in for GoKit's GoTweenConfig: the properties a tween moves, their end values (or offsets when
// relative), its easing, loop type and iterations.
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
    public readonly List<GoTweenProperty> tweenProperties = new List<GoTweenProperty>();
    public int iterations = 1;
    public GoLoopType loopType;
    public GoEaseType easeType = GoEaseType.Linear;

    public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
    {
        return add(new GoTweenProperty<float>(propertyName, endValue, isRelative, (a, b) => a + b, (a, b, t) => a + (b - a) * t));
    }

    public GoTweenConfig intProp(string propertyName, int endValue, bool isRelative = false)
    {
        return add(new GoTweenProperty<int>(propertyName, endValue, isRelative, (a, b) => a + b, (a, b, t) => Mathf.RoundToInt(a + (b - a) * t)));
    }

    public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
    {
        return add(new GoTweenProperty<Color>(propertyName, endValue, isRelative, (a, b) => a + b, (a, b, t) => a + (b - a) * t));
    }

    public GoTweenConfig vector3Prop(string propertyName, Vector3 endValue, bool isRelative = false)
    {
        return add(new GoTweenProperty<Vector3>(propertyName, endValue, isRelative, (a, b) => a + b, (a, b, t) => a + (b - a) * t));
    }

    public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
    {
        return vector3Prop("position", endValue, isRelative);
    }

    public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
    {
        return vector3Prop("localPosition", endValue, isRelative);
    }

    public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
    {
        return vector3Prop("localScale", endValue, isRelative);
    }

    public GoTweenConfig setEaseType(GoEaseType easeType)
    {
        this.easeType = easeType;
        return this;
    }

    /// <summary>
    /// How many times the tween runs; -1 repeats it until it is completed or removed.
    /// </summary>
    public GoTweenConfig setIterations(int iterations)
    {
        // This stub has only this setIterations; GoKit also has setIterations(iterations,
        // loopType), which sets the loop type as well. Here loopType is set through the field.
        this.iterations = iterations;
        return this;
    }

    private GoTweenConfig add(GoTweenProperty property)
    {
        tweenProperties.Add(property);
        return this;
    }
}
