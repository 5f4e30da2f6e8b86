/*
 * Shows a titled tooltip through an animator and hides it again, announcing each showing on the
 * exclusive signal so other tooltips close. Whether the tooltip counts as visible is the active
 * state of the animator's game object, which StopToolTip turns off and PlayToolTip turns on.
 */
namespace RalveZa
{
    using System.Collections;

    using strange.extensions.mediation.impl;
  
    using UnityEngine;

    public class ToolTipView : View
    {
        [Inject] public ToolTipExclusiveSignal toolTipExclusiveSignal { get; set; }

        public Animator animator;
        public LocalizedLabel titleLabel;
        public LocalizedLabel bodyLabel;
        public InputDetectable inputDetectable;
        public UIWidget bgResizable;

        private RendererLayerOrder rendererLayerOrder;

        public float toolTipVisibilityDuration = 4f;

        /// <summary>
        /// Each tooltip starts hidden when enabled.
        /// </summary>
        void OnEnable()
        {
            StopToolTip();
        }

        public bool IsActive()
        {
            return animator.gameObject.activeSelf;
        }

        public void StopToolTip()
        {
            animator.StopPlayback();
            titleLabel.gameObject.SetActive(false);
            bodyLabel.gameObject.SetActive(false);
            animator.gameObject.SetActive(false);
            StopCoroutine(ReanchorAndHide());
        }

        public void PlayToolTip(string title, string bodyText)
        {
            // The animator's object is activated first, so the animator is active when it receives
            // the trigger.
            animator.gameObject.SetActive(true);
            titleLabel.SetLabel(title);
            bodyLabel.SetLabel(bodyText);
            animator.SetTrigger("play");
            titleLabel.gameObject.SetActive(true);
            bodyLabel.gameObject.SetActive(true);

            if (toolTipExclusiveSignal != null)
            {
                toolTipExclusiveSignal.Dispatch(this.gameObject.GetInstanceID());
            }
            else
            {
                // If the signal is not injected yet, the dispatch is retried once on the next
                // frame.
                StartCoroutine(WaitThenDispatchExclusive());
            }

            StartCoroutine(ReanchorAndHide());
        }

        private IEnumerator WaitThenDispatchExclusive()
        {
            yield return null;
            if (toolTipExclusiveSignal != null)
            {
                toolTipExclusiveSignal.Dispatch(this.gameObject.GetInstanceID());
            }
        }

        /// <summary>
        /// Waits a frame so the background's anchors update after the new label text has been set.
        /// </summary>
        private IEnumerator ReanchorAndHide()
        {
            yield return null;
            bgResizable.UpdateAnchors();
        }

        void OnExclusiveSignal(int id)
        {
            if (this == null)
            {
                return;
            }

            if (id != gameObject.GetInstanceID())
            {
                StopToolTip();
            }
        }
    }
}
