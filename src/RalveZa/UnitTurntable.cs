/*
 * Turns a target (rotationTarget, or this object when none is set) about its local vertical axis.
 * Drag callbacks rotate it directly and record each frame's angular speed. After release, Update
 * keeps turning by that speed and decays it every frame until it falls below half a degree per
 * second. ResetRotation returns to the rotation captured in Awake, either at once or, only while
 * the object is active in the hierarchy, through a coroutine. A drag, SetCurrentRotation or
 * another reset cancels that coroutine through StopReset.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// The pad a unit stands on in the garage: a horizontal drag turns it about the vertical, and
    /// on release it keeps turning and slows down.
    /// </summary>
    public class UnitTurntable : MonoBehaviour
    {
        public Transform rotationTarget;
        public float degreesPerPixel = 0.4f;
        /// <summary>
        /// Share of the spin lost each second.
        /// </summary>
        [Range(0f, 10f)]
        public float friction = 3.0f;
        public float resetDuration = 0.3f;

        private Quaternion initialRotation;
        private float velocity;
        private bool isDragging;
        private IEnumerator resetRoutine;

        private Transform target
        {
            get { return rotationTarget != null ? rotationTarget : transform; }
        }

        private void Awake()
        {
            initialRotation = target.localRotation;
        }

        private void Update()
        {
            if (isDragging || velocity == 0f)
            {
                return;
            }
            target.Rotate(0f, velocity * Time.deltaTime, 0f, Space.Self);
            // Each frame keeps (1 - friction·dt) of the speed: at friction 3 and 60 fps that is
            // 95%. The Min caps the loss at 100%, so a very long frame stops the spin instead of
            // reversing it.
            velocity -= velocity * Mathf.Min(1f, friction * Time.deltaTime);
            if (Mathf.Abs(velocity) < 0.5f)
            {
                velocity = 0f;
            }
        }

        public void OnDragStart(Vector2 position, Vector2 dragDelta)
        {
            OnDragStart();
        }

        public void OnDrag(Vector2 position, Vector2 dragDelta)
        {
            OnDrag(dragDelta);
        }

        public void OnDragEnded(Vector2 position, Vector2 dragDelta)
        {
            OnDragEnded();
        }

        public void OnDragStart()
        {
            StopReset();
            isDragging = true;
            velocity = 0f;
        }

        /// <summary>
        /// Dragging right turns the unit to its left, as a hand would.
        /// </summary>
        public void OnDrag(Vector2 dragDelta)
        {
            float degrees = -dragDelta.x * degreesPerPixel;
            target.Rotate(0f, degrees, 0f, Space.Self);
            // Skipped when time is paused (deltaTime 0), which keeps the previous speed instead of
            // dividing by zero.
            if (Time.deltaTime > 0f)
            {
                // A 10-pixel drag at 0.4 degrees per pixel gives -4 degrees; over 1/60 s that is
                // -240 degrees per second, the speed Update continues with after release.
                velocity = degrees / Time.deltaTime;
            }
        }

        public void OnDragEnded()
        {
            isDragging = false;
        }

        public void SetCurrentRotation(Quaternion rotation)
        {
            StopReset();
            target.localRotation = rotation;
        }

        public void SetVelocity(float degreesPerSecond)
        {
            velocity = degreesPerSecond;
        }

        public void ResetRotation(bool animated)
        {
            StopReset();
            velocity = 0f;
            if (animated && gameObject.activeInHierarchy)
            {
                resetRoutine = ResetRoutine();
                StartCoroutine(resetRoutine);
            }
            else
            {
                target.localRotation = initialRotation;
            }
        }

        private IEnumerator ResetRoutine()
        {
            Quaternion start = target.localRotation;
            float elapsed = 0f;
            while (elapsed < resetDuration)
            {
                elapsed += Time.deltaTime;
                // elapsed can pass resetDuration, giving t above 1; Unity's Slerp clamps t, and
                // the line after the loop snaps to the exact rest rotation. A duration of zero
                // skips the loop.
                target.localRotation = Quaternion.Slerp(start, initialRotation, elapsed / resetDuration);
                yield return null;
            }
            target.localRotation = initialRotation;
            resetRoutine = null;
        }

        private void StopReset()
        {
            if (resetRoutine != null)
            {
                StopCoroutine(resetRoutine);
                resetRoutine = null;
            }
        }
    }
}
