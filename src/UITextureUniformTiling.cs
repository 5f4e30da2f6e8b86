/*
 * Sets the UITexture's UV rect so each tile is as wide as it is high in widget pixels. With
 * heightTiling 2, a 300×100 widget gets a width of 300/(100/2) = 6. The rect is recomputed on each
 * enable, in edit mode as well.
 */
using UnityEngine;
 
[RequireComponent(typeof(UITexture))]
[ExecuteInEditMode()]
public class UITextureUniformTiling : MonoBehaviour
{
	private UITexture uiTexture;
 
	public float heightTiling = 1;
 
	void Awake()
	{
		uiTexture = GetComponent<UITexture>();
	}
	
	void OnEnable()
	{
		UpdateNow();
	}
 
	void UpdateNow()
	{
		Rect rect = uiTexture.uvRect;
 
		rect.height = heightTiling;
		rect.width = uiTexture.width / (uiTexture.height / heightTiling);
 
		uiTexture.uvRect = rect;
	}
 
}
