// Stand-in for GoKit's easing curves (GoEaseType); GoTweenUtils gives their functions.
public enum GoEaseType
{
    Linear,
    QuadInOut,
    CubicIn,
    ExpoIn,
    ExpoOut,
    ElasticOut,
    BounceInOut
}
