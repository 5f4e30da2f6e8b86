/*
 * Keeps the required texture's UV rect equal to the offset and size fields. It writes the rect in
 * Awake, in Start and in every Update, also in edit mode, and UpdateFromUITextureValues reads the
 * current rect back into the fields.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
[ExecuteInEditMode]
public class AnimatedUVRect : MonoBehaviour {
	
	public UITexture uiTexture {get; private set;}
	
	// Use this for initialization
	void Awake(){
		uiTexture = GetComponent<UITexture>();
		UpdateFromLocalValues();
	}
	
	void OnEnable(){
		uiTexture = GetComponent<UITexture>();
	}
	
	void Start(){
		UpdateFromLocalValues();
	}
	
	void Update(){
		UpdateFromLocalValues();
	}
	
	private const float DEFAULT_VALUE = -12.844020f;
	
	public float offsetX 	= DEFAULT_VALUE;
	public float offsetY 	= DEFAULT_VALUE;
	public float width 		= DEFAULT_VALUE;
	public float height 	= DEFAULT_VALUE;
	
	public void UpdateFromUITextureValues(){
		Rect rect 	= uiTexture.uvRect;
		offsetX 	= rect.x;
		offsetY 	= rect.y;
		width 		= rect.width;
		height 		= rect.height;
	}
	
	public void UpdateFromLocalValues(){
		// Builds a new Rect on each call, with offsetX and offsetY as its x and y.
		uiTexture.uvRect = new Rect(offsetX, offsetY, width, height);
	}
}
