/*
 * Shows or hides a card root and, on request, blocks generic input for flyoutDuration seconds
 * before hiding the card.
 */
using strange.extensions.mediation.impl;
namespace RalveZa {
    using System.Collections;
    using UnityEngine;

    public class GachaStandaloneCardHandler : View {
        public GameObject rootGo;
        /// <summary>
        /// Seconds, used as the exact length of the input block.
        /// </summary>
        public float flyoutDuration;

        #region Injection

        [Inject]
        public IInputService inputService { get; set; }

        #endregion Injection

        public void SetVisibility(bool visible) {
            rootGo.SetActive(visible);
        }

        public void DisableInputAndWaitForFlyout() {
            StartCoroutine(DisableInputAndWaitForFlyoutCoroutine());
        }

        /// <summary>
        /// Generic input stays off for flyoutDuration seconds so taps can't interrupt the flyout,
        /// then the card hides.
        /// </summary>
        private IEnumerator DisableInputAndWaitForFlyoutCoroutine() {
            inputService.SetInputState(false, InputStateFlags.Generic);
            yield return new WaitForSeconds(flyoutDuration);
            // Input is turned back on before the card is hidden.
            inputService.SetInputState(true, InputStateFlags.Generic);
            SetVisibility(false);
        }
    }
}
