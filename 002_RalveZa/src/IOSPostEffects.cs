using UnityEngine;

/// <summary>
/// Post effect settings of the main camera: whether the iOS path is on, the texture the camera
/// renders into, and the material of the final blit.
/// </summary>
public class IOSPostEffects : MonoBehaviour
{
	public bool UseIOSPostEffects;
	public RenderTexture cameraRenderTexture;
	public Material cameraBlitMat;
}
