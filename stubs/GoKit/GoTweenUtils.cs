// Stand-in for GoKit's GoTweenUtils: the easing function of each GoEaseType, in the
// (time, start, change, duration) form.
using System;
using UnityEngine;

public static class GoTweenUtils
{
    public static Func<float, float, float, float, float> easeFunctionForType(GoEaseType easeType)
    {
        Func<float, float> curve = curveFor(easeType);
        // In this stub, a duration of zero or less gives the end value b + c. GoKit's ease
        // functions divide t by d with no such check.
        return (t, b, c, d) => b + c * curve(d > 0 ? t / d : 1f);
    }

    /// <summary>
    /// The curve on [0, 1]: 0 at 0 and 1 at 1 for every type.
    /// </summary>
    private static Func<float, float> curveFor(GoEaseType easeType)
    {
        switch (easeType)
        {
            case GoEaseType.QuadInOut:
                return u => u < 0.5f ? 2f * u * u : 1f - 2f * (1f - u) * (1f - u);
            case GoEaseType.CubicIn:
                return u => u * u * u;
            case GoEaseType.ExpoIn:
                return u => u <= 0f ? 0f : Mathf.Pow(2f, 10f * (u - 1f));
            case GoEaseType.ExpoOut:
                return u => u >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * u);
            case GoEaseType.ElasticOut:
                return u => u <= 0f || u >= 1f ? u : 1f + Mathf.Pow(2f, -10f * u) * Mathf.Sin((u - 0.075f) * (2f * Mathf.PI) / 0.3f);
            case GoEaseType.BounceInOut:
                return u => u < 0.5f ? (1f - bounceOut(1f - 2f * u)) / 2f : (1f + bounceOut(2f * u - 1f)) / 2f;
            default:
                return u => u;
        }
    }

    private static float bounceOut(float u)
    {
        const float n = 7.5625f;
        if (u < 1f / 2.75f)
        {
            return n * u * u;
        }
        if (u < 2f / 2.75f)
        {
            u -= 1.5f / 2.75f;
            return n * u * u + 0.75f;
        }
        if (u < 2.5f / 2.75f)
        {
            u -= 2.25f / 2.75f;
            return n * u * u + 0.9375f;
        }
        u -= 2.625f / 2.75f;
        return n * u * u + 0.984375f;
    }
}
