/*
 * This UIScrollView subclass records whether a drag actually moved the view and raises
 * OnActualDragging only in that case.
 */
using UnityEngine;

public class TurboInformativeScrollView : UIScrollView {
    public bool didMoveDuringDrag = false;

    public const float MOVEMENT_CRITERIA = 0.01f;

    public UIScrollView.OnDragNotification OnActualDragging;

    public override void Drag() {
        // Reset on every drag, so the flag describes only the latest Drag call.
        didMoveDuringDrag = false;
        Vector3 prevPosition = transform.position;
        base.Drag();
        Vector3 newPosition = transform.position;
        Vector3 movementDifference = newPosition - prevPosition;
        // Movement counts only if some axis changed by at least 0.01 world units; smaller jitter
        // is ignored.
        if (Mathf.Abs(movementDifference.x) >= MOVEMENT_CRITERIA || Mathf.Abs(movementDifference.y) >= MOVEMENT_CRITERIA || Mathf.Abs(movementDifference.z) >= MOVEMENT_CRITERIA) {
            didMoveDuringDrag = true;
        }

        if (didMoveDuringDrag && OnActualDragging != null) {
            OnActualDragging();
        }
    }
}
