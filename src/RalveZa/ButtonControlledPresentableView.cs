/*
 * Shows or hides a presentable each time its input object is clicked, unless isDisabled is set.
 * When hideTappiWhenShown is on, it also sends a tappi visibility signal that is the opposite of
 * the presentable's new state.
 */
namespace RalveZa
{
    using strange.extensions.mediation.impl;

    public class ButtonControlledPresentableView : View
    {
        [Inject]
        public BrickSetVisibilitySignal brickSetVisibilitySignal { get; set; }

        public InputDetectable input;

        public BasePresentableView presentable;

        public bool isDisabled;

        public bool hideTappiWhenShown = false;

        protected override void Awake()
        {
            base.Awake();

            // input must be assigned before Awake runs, otherwise this line throws.
            this.input.inputClickSignal.AddListener(this.OnClicked);
        }

        /// <summary>
        /// Each click switches the presentable between shown and hidden, and the tappi visibility
        /// is set to the opposite.
        /// </summary>
        private void OnClicked(InputDetectable input)
        {
            // While disabled, clicks change neither the presentable nor the tappi signal.
            if (isDisabled)
            {
                return;
            }

            if (!this.presentable.isVisible)
            {
                this.presentable.PresentView(true);
                this.UpdateTappiVisibility(false);
            }
            else
            {
                this.presentable.HideView(true);
                this.UpdateTappiVisibility(true);
            }
        }

        private void UpdateTappiVisibility (bool visible)
        {
            // With hideTappiWhenShown off, or no signal injected, toggling sends nothing.
            if(this.hideTappiWhenShown && brickSetVisibilitySignal != null)
            {
                this.brickSetVisibilitySignal.Dispatch(visible);
            }
        }
    }
}
