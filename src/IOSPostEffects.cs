using UnityEngine;

/// <summary>
/// The post effects of the main camera on iOS: when used, the camera renders into
/// cameraRenderTexture, which IOSPostEffectsFinalBlit draws to the screen through cameraBlitMat.
/// </summary>
public class IOSPostEffects : MonoBehaviour
{
	public bool UseIOSPostEffects;
	public RenderTexture cameraRenderTexture;
	public Material cameraBlitMat;
}
