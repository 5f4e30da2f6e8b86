// Stand-in for GoKit's tween states (GoTweenState).
public enum GoTweenState
{
    Running,
    Paused,
    Complete,
    Destroyed
}
