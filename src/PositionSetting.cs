using UnityEngine;

/// <summary>
/// A position for screens whose aspect is at most aspectThreshold (PositionBasedOnScreenAspect).
/// </summary>
[System.Serializable]
public class PositionSetting
{
    public float aspectThreshold;
    public Vector3 position;
}
