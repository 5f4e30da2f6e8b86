// Stand-in for GoKit's Transform extensions: each makes a tween of the transform, starts it and
// returns it.
using UnityEngine;

public static class GoKitTweenExtensions
{
    public static GoTween scaleTo(this Transform self, float duration, float endValue, bool isRelative = false)
    {
        return scaleTo(self, duration, Vector3.one * endValue, isRelative);
    }

    public static GoTween scaleTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return run(self, duration, new GoTweenConfig().scale(endValue, isRelative));
    }

    public static GoTween positionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return run(self, duration, new GoTweenConfig().position(endValue, isRelative));
    }

    public static GoTween localPositionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return run(self, duration, new GoTweenConfig().localPosition(endValue, isRelative));
    }

    public static GoTween localEularAnglesTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return run(self, duration, new GoTweenConfig().vector3Prop("localEulerAngles", endValue, isRelative));
    }

    private static GoTween run(Transform self, float duration, GoTweenConfig config)
    {
        GoTween tween = new GoTween(self, duration, config);
        Go.addTween(tween);
        return tween;
    }
}
