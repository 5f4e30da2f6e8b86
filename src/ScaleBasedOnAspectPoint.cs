/// <summary>
/// A scale for one exact screen aspect (ScaleBasedOnScreenAspect).
/// </summary>
[System.Serializable]
public class ScaleBasedOnAspectPoint
{
    public float aspect;
    public float scale = 1f;
}
