// Stand-in for EasyTouch 4's Gesture: what a gesture event tells of the touches.
using UnityEngine;

public class Gesture
{
    public int fingerIndex;
    public int touchCount;
    public Vector2 startPosition;
    public Vector2 position;
    public Vector2 deltaPosition;
    public float deltaPinch;
}
