/*
 * Mirrors the four anchor sides of the required UIRect into animatable fields.
 * UpdateFromUIRectValues copies the rect's absolute and relative values into the fields, and
 * UpdateFromLocalValues writes them back. While updateContinuous is set, Update and LateUpdate
 * push the fields and refresh the anchors every frame, and they keep doing so briefly after it
 * clears.
 */
using UnityEngine;

[RequireComponent(typeof(UIRect))]
[ExecuteInEditMode]
public class AnimatedAnchor : MonoBehaviour {
	
	public UIRect uiRect {get; private set;}
	
	// Use this for initialization
	void Awake(){
		uiRect = GetComponent<UIRect>();
	}
	
	void OnEnable(){
		if (uiRect == null) uiRect = GetComponent<UIRect>();
	}
	
	private const float DEFAULT_VALUE = 0.0000123F;
	private const int FRAMES_TO_UPDATE_AFTER_ANIM_COMPLETE = 2;
	
	public bool updateContinuous = false;
	private bool internalUpdateContinuous = false;
	private int updateContinuousExitDelayCounter = 0;
	
	public float leftAnchorOffset 			= DEFAULT_VALUE;
	public float rightAnchorOffset 			= DEFAULT_VALUE;
	public float topAnchorOffset 			= DEFAULT_VALUE;
	public float bottomAnchorOffset 		= DEFAULT_VALUE;
	
	[Range(0, 1)]
	public float leftAnchorRelativeOffset 	= DEFAULT_VALUE;
	
	[Range(0, 1)]
	public float rightAnchorRelativeOffset 	= DEFAULT_VALUE;
	
	[Range(0, 1)]
	public float topAnchorRelativeOffset 	= DEFAULT_VALUE;
	
	[Range(0, 1)]
	public float bottomAnchorRelativeOffset = DEFAULT_VALUE;
	
	/// <summary>
	/// While updateContinuous is set, the counter stays at 2. Once it clears, the next frame drops
	/// the counter to 1 and still pushes, and the frame after drops it to 0 and stops, so there is
	/// one extra pushed frame.
	/// </summary>
	void Update(){
		if (updateContinuous){
			updateContinuousExitDelayCounter = FRAMES_TO_UPDATE_AFTER_ANIM_COMPLETE;
		}
		else if (updateContinuousExitDelayCounter > 0){
			updateContinuousExitDelayCounter --;
		}
		
		internalUpdateContinuous = updateContinuousExitDelayCounter > 0;
		
		if (internalUpdateContinuous){
			UpdateFromLocalValues();
			uiRect.UpdateAnchors();
		}
	}
	
	/// <summary>
	/// Repeats the push using the flag that Update set this frame, so field changes made after
	/// Update, such as by animation, still reach the anchors.
	/// </summary>
	void LateUpdate(){
		if (internalUpdateContinuous){
			UpdateFromLocalValues();
			uiRect.UpdateAnchors();
		}
	}
	
	public void UpdateFromUIRectValues(){
		leftAnchorOffset 			= uiRect.leftAnchor.absolute;
		leftAnchorRelativeOffset 	= uiRect.leftAnchor.relative;
		rightAnchorOffset 			= uiRect.rightAnchor.absolute;
		rightAnchorRelativeOffset 	= uiRect.rightAnchor.relative;
		topAnchorOffset 			= uiRect.topAnchor.absolute;
		topAnchorRelativeOffset 	= uiRect.topAnchor.relative;
		bottomAnchorOffset 			= uiRect.bottomAnchor.absolute;
		bottomAnchorRelativeOffset 	= uiRect.bottomAnchor.relative;
	}
	
	public void UpdateFromLocalValues(){
		// Absolute offsets are rounded to whole numbers, so 3.6 becomes 4, while relative values
		// pass through unchanged.
		uiRect.leftAnchor.absolute 	= Mathf.RoundToInt(leftAnchorOffset);
		uiRect.leftAnchor.relative	= leftAnchorRelativeOffset;
		uiRect.rightAnchor.absolute = Mathf.RoundToInt(rightAnchorOffset);
		uiRect.rightAnchor.relative	= rightAnchorRelativeOffset;
		uiRect.topAnchor.absolute 	= Mathf.RoundToInt(topAnchorOffset);
		uiRect.topAnchor.relative	= topAnchorRelativeOffset;
		uiRect.bottomAnchor.absolute= Mathf.RoundToInt(bottomAnchorOffset);
		uiRect.bottomAnchor.relative= bottomAnchorRelativeOffset;
	}
}
