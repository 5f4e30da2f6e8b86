/*
 * At Start, shows a centred horizontal UV slice when the widget is narrower than widestAspect,
 * otherwise the full texture.
 */
using UnityEngine;

public class TextureCropBasedOnAspect : MonoBehaviour
{
	public float widestAspect = 1.25f;
	// Use this for initialization
	void Start ()
	{
		UITexture texture = GetComponent<UITexture> ();
		float aspect = (float)texture.width / (float)texture.height;
		if (aspect < widestAspect)
		{
			// Example: aspect 1.0 gives width 0.8 and x 0.1.
			float uvToCut = aspect / widestAspect;
			texture.uvRect = new Rect ((1 - uvToCut) / 2, 0, uvToCut, 1);
		}
		else
		{
			texture.uvRect = new Rect (0, 0, 1, 1);
		}
	}
}
