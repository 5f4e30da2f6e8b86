using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Stretches and tiles a looping arrow from a unit toward its target.
    /// </summary>
    public class UnitAttackArrowIndicator : MonoBehaviour
    {
        public Animator animator;
        public Transform scaleTransform;
        public MeshRenderer arrowRenderer;

        public void SetAttackArrowPosition(Vector3 pos, Vector3 targetPos)
        {
            // Restart animation
            animator.Play("loop", 0, 0.0f);

            scaleTransform.gameObject.SetActive(true);
            
            // Make arrow point at the target direction
            transform.position = pos;
            transform.LookAt(targetPos, Vector3.up);

            // Stretch it so it reaches the target
            float distance = Vector3.Distance(pos, targetPos) - 0.2f; // Give us some margins towards the target.
            scaleTransform.localScale = new Vector3(1, 1, distance);

            // Change tiling per distance, else it will look like its moving backwards
            arrowRenderer.material.SetFloat("_TilingX", Mathf.Round(distance));
        }

        public void HideAttackArrow()
        {
            if (scaleTransform != null)
            {
                scaleTransform.gameObject.SetActive(false);
            }
        }

        public bool IsInUse()
        {
            if (scaleTransform != null)
            {
                return scaleTransform.gameObject.activeInHierarchy;
            }

            return false;
        }
    }
}
