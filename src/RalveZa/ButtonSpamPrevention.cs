using System.Collections;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Turns a button's collider off for cooldown seconds after each click (NGUI's OnClick), so a
    /// fast second tap does not click again.
    /// </summary>
    public class ButtonSpamPrevention : MonoBehaviour
    {
        public float cooldown = 0.5f;

        private bool isDisabled;

        public bool IsDisabled()
        {
            return isDisabled;
        }

        private void OnClick()
        {
            if (!isDisabled && gameObject.activeInHierarchy)
            {
                StartCoroutine(DisableForCooldown());
            }
        }

        private void OnDisable()
        {
            isDisabled = false;
        }

        private IEnumerator DisableForCooldown()
        {
            Collider buttonCollider = GetComponent<Collider>();
            isDisabled = true;
            if (buttonCollider != null)
            {
                buttonCollider.enabled = false;
            }
            yield return new WaitForSeconds(cooldown);
            isDisabled = false;
            if (buttonCollider != null)
            {
                buttonCollider.enabled = true;
            }
        }
    }
}
