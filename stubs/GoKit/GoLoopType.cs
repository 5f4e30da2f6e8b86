// Stand-in for GoKit's loop types (GoLoopType): each iteration starts over, or every other one runs
// backwards.
public enum GoLoopType
{
    RestartFromBeginning,
    PingPong
}
