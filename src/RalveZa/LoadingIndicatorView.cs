/*
 * Animates a loading indicator sprite in one of two modes. In DurationNotKnown mode, Update turns
 * the sprite by a fixed angle each time the delay passes and shows an eighth of its fill.
 * UpdateProgress switches to PercentageFill, after which Update does nothing and the fill follows
 * the given fraction.
 */
using UnityEngine;

namespace RalveZa
{
    [RequireComponent(typeof(UIWidget))]
    [RequireComponent(typeof(BasePresentableView))]
    public class LoadingIndicatorView : MonoBehaviour
    {        
        private BasePresentableView _presentableView;
        public BasePresentableView presentableView
        {
            get 
            {
                if (_presentableView == null)
                {
                    _presentableView = GetComponent<BasePresentableView>();
                }
                return _presentableView;
            }
        }

        public enum SpeedMode
        {
            Default,
            Fast,
            Slow,
        }

        public enum VisualMode
        {
            DurationNotKnown,
            PercentageFill,
        }

        public VisualMode visualMode;
        public SpeedMode speedMode = SpeedMode.Default;

        public UISprite fillSprite;
        public LocalizedLabel infoLabel;

        [Range (0, 1)]
        public float delayBetweenRotation = 0.05f;

        [Range (5, 180)]
        public float eulerAngleRotatePerTick = 45;
        
        private float timeElapsed = 0;
        private Vector3 currentRotation;

        public void UpdateProgress(float percentage)
        {
            visualMode = VisualMode.PercentageFill;
            fillSprite.fillAmount = percentage;
            if (infoLabel.gameObject.activeSelf)
            {
                // Takes a fraction from 0 to 1 and shows it rounded up as a whole percent, so
                // 0.423 shows 43. The label is only updated while it is active.
                infoLabel.SetLabel(Mathf.CeilToInt(percentage * 100).ToString());
            }
        }

        void Update()
        {
            if (fillSprite == null)
            {
                return;
            }

            if (visualMode == VisualMode.DurationNotKnown)
            {
                timeElapsed += Time.deltaTime;
                
                float delay = delayBetweenRotation;
                // Slow doubles the delay and Fast halves it, so the default 0.05 s becomes 0.1 s
                // or 0.025 s.
                if (speedMode == SpeedMode.Slow)
                {
                    delay *= 2;
                }
                else if (speedMode == SpeedMode.Fast)
                {
                    delay *= 0.5f;
                }

                if (timeElapsed > delay)
                {
                    // Subtracting the delay keeps leftover time for the next step. At most one
                    // step happens per frame, however long the frame is.
                    timeElapsed = timeElapsed - delay;

                    currentRotation.z -= eulerAngleRotatePerTick;
                    fillSprite.transform.eulerAngles = currentRotation;
                    fillSprite.fillAmount = 1.0f / 8.0f;
                }
            }            
        }
    }
}
