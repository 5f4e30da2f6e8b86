/*
 * This forwards press and drag events received by this object to several UIScrollViews and locks
 * dragging to one axis once the movement shows a clear direction. allowedAxis starts Unrestricted,
 * is set by UpdateAxisLock during drags, and goes back to Unrestricted on release, drag end or
 * click.
 */
using System.Collections.Generic;
using UnityEngine;

public class TurboMultiDragScrollView : MonoBehaviour {

    /// <summary>
    /// Static, so the threshold is shared by every instance.
    /// </summary>
    public static float AXIS_LOCK_THRESHOLD = 0.01f;

	public List<UIScrollView> scrollViews;
	public bool axisLocking = true;
	public UIScrollView.Movement allowedAxis = UIScrollView.Movement.Unrestricted;

	void OnPress (bool isDown) {
		if (scrollViews != null && enabled && NGUITools.GetActive(gameObject)) {
			foreach (UIScrollView scrollView in scrollViews) {
				if (scrollView != null && NGUITools.GetActive(scrollView)) {
					scrollView.Press(isDown);
				}
			}
		}
		
		// Release clears the lock even when nothing was forwarded.
		if (isDown == false) {
			ClearAllowedAxis();
		}
	}
	
	private void ClearAllowedAxis() {
		allowedAxis = UIScrollView.Movement.Unrestricted;
	}

	void OnDragEnd() {
		ClearAllowedAxis();
	}

	void OnClick () {
		ClearAllowedAxis();
	}
	
	void OnDrag (Vector2 delta) {
		if (scrollViews != null && NGUITools.GetActive(this)) {
            foreach (var scrollView in scrollViews) {
                if (scrollView != null) {
                    if (NGUITools.GetActive(scrollView)) {
                        // While unlocked every active view drags; once locked, only views whose
                        // movement matches the lock do, including later views in this same loop.
                        if (scrollView.movement == allowedAxis || allowedAxis == UIScrollView.Movement.Unrestricted) {
                            Vector3 prevPosition = scrollView.transform.position;
                            scrollView.Drag();
                            Vector3 newPosition = scrollView.transform.position;

                            UpdateAxisLock(prevPosition, newPosition);
                        }
                    }
                }
            }
		}
	}
	
	void UpdateAxisLock(Vector3 previousPosition, Vector3 newPosition) {
		if (allowedAxis == UIScrollView.Movement.Unrestricted && previousPosition != newPosition) {
			Vector3 movementDifference = newPosition - previousPosition;

			// Example: a move of (0.05, 0.02) locks horizontal; (0.005, 0.004) locks nothing. When
			// y is the larger or equal axis and reaches the threshold, the lock is vertical.
			if (Mathf.Abs(movementDifference.x) > Mathf.Abs(movementDifference.y) && Mathf.Abs(movementDifference.x) >= AXIS_LOCK_THRESHOLD) {
				allowedAxis = UIScrollView.Movement.Horizontal;
			}
			else if (Mathf.Abs(movementDifference.y) >= AXIS_LOCK_THRESHOLD) {
				allowedAxis = UIScrollView.Movement.Vertical;
			}
		}
	}
}
