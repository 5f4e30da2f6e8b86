/*
 * Drives the required sprite's fill amount and invert flag from this component's fields. It pushes
 * them in Awake, in Start and in every Update, including in edit mode, and UpdateFromSpriteValues
 * copies the sprite's current values back into the fields.
 */
using UnityEngine;

[RequireComponent(typeof(UIBasicSprite))]
[ExecuteInEditMode]
public class AnimatedFill : MonoBehaviour {
	
	public UIBasicSprite sprite {get; private set;}
	
	// Use this for initialization
	void Awake(){
		sprite = GetComponent<UIBasicSprite>();
		UpdateFromLocalValues();
	}
	
	void Start(){
		UpdateFromLocalValues();
	}
	
	void Update(){
		UpdateFromLocalValues();
	}
	
	
	private const float DEFAULT_VALUE = -12.844020f;
	
	public bool invertFill 	= false;
	
	[Range(0, 1)]
	public float fill 		= DEFAULT_VALUE;
	
	public void UpdateFromSpriteValues(){
		fill 		= sprite.fillAmount;
		invertFill 	= sprite.invert;
	}
	
	public void UpdateFromLocalValues(){
		sprite.fillAmount 	= fill;
		sprite.invert 		= invertFill;
	}
}
