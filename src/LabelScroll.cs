/*
 * Scrolls a label whose text is wider than its widget. Start measures the natural text width, and
 * if the text overflows, a coroutine loops: wait, slide a horizontal offset from startOffset to
 * endOffset, wait again. Update interpolates that offset each frame, and PostFill rewrites the
 * widget's vertices with it and clips them to the widget's left and right edges. Every offset
 * change must be followed by MarkAsChanged so that PostFill runs again.
 */
using UnityEngine;
using System.Collections;

public class LabelScroll : MonoBehaviour {

	public float offsetScale = 1.0f;
	public float timeScale = 1.0f;
	
	public float startWait = 5.0f;
	public float endWait = 2.0f;

	float scale = 1.0f;
	
	UIWidget widget;

	float xOffset = 0.0f;
	bool isMoving = false;

	//move start and end offsets based on the width of the label
	float startOffset = 0.0f;
	float endOffset = 0.0f;

	//animation fields
	float fromX = 0.0f;
	float fromTime = 0.0f;

	float toX = 0.0f;
	float toTime = 0.0f;

	void Start () {
		widget = GetComponent<UIWidget>();

		UILabel label = GetComponent<UILabel>();

		if (label != null) {
			// Switching to ResizeFreely for a moment lets printedSize report the untruncated text
			// width, and the original overflow mode is restored right after. Example: a printed
			// width of 300 in a 200 wide label gives scale 1.5, startOffset 50 and endOffset -50.
			if (label.overflowMethod != UILabel.Overflow.ResizeFreely) {
				UILabel.Overflow currentOverflow = label.overflowMethod;

				float currentWidth = label.width;

				label.overflowMethod = UILabel.Overflow.ResizeFreely;
				
				Vector2 printedSize = label.printedSize;
				
				label.overflowMethod = currentOverflow;

				scale = printedSize.x/currentWidth;

				startOffset = (printedSize.x-currentWidth)/2.0f;
				endOffset = -startOffset;
			}
			

			if (scale > 1.0f) {
				RalveZa.Logger.Debug("Widget Scroller: Scale is:" + scale.ToString());
				widget.onPostFill = new UIWidget.OnPostFillCallback(PostFill);
			} 
		}

		// A scale below 1 means the text already fits, so the component switches itself off. A
		// scale of exactly 1 still starts the loop.
		if (scale < 1.0f) {
			enabled = false;
		} else {
			StartCoroutine(RunAnimationSequence());
		}
	}

	public IEnumerator RunAnimationSequence() {
		
		float moveDuration = 2f;
		
		while (true) {
			
			// reset and wait
			xOffset = startOffset;
			widget.MarkAsChanged();
			yield return new WaitForSeconds(startWait);
			
			// scroll
			AnimateOffset(endOffset, moveDuration);
			yield return new WaitForSeconds(moveDuration + endWait);
			
			// reset to make seamless
			xOffset = startOffset;
		}
	}

	void AnimateOffset(float toValue, float duration) {
		fromX = xOffset;
		fromTime = Time.time;
		toX = toValue;
		toTime = fromTime + duration;
	}

	void Update() {

		float currentTime = Time.time;
		if (currentTime < toTime) {
			// t runs from 0 to 1 over the span set by AnimateOffset, and Mathf.Lerp clamps it.
			float t = (currentTime-fromTime) / (toTime-fromTime);
			xOffset = Mathf.Lerp(fromX, toX, t);
			widget.MarkAsChanged();
		}
	}
	
	public void PostFill(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) {
		
		if (scale != 1.0f) {
			for(int i = 0; i < verts.size; ++i) {
				verts.buffer[i] = verts.buffer[i] * scale;
			}
		}

		//shift by the current offset and clip to the widget's bounds
		for(int i = 0; i < verts.size; ++i) {
			verts.buffer[i].x += xOffset;
			// localCorners 0 and 2 supply the left and right x edges, and any vertex pushed past
			// them is flattened onto that edge.
			if (verts.buffer[i].x < widget.localCorners[0].x) {
				verts.buffer[i].x = widget.localCorners[0].x;
			}
			if (verts.buffer[i].x > widget.localCorners[2].x) {
				verts.buffer[i].x = widget.localCorners[2].x;
			}
		}
	}
}
