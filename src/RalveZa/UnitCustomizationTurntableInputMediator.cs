
/*
 * Routes the three stages of a turntable drag gesture from the view's gesture detector to the
 * scene. Each handler ignores a null gesture. In a garage scene it then rebroadcasts the whole
 * gesture on a global signal; otherwise it calls the scene's active turntable directly.
 */
namespace RalveZa
{
    public class UnitCustomizationTurntableInputMediator : ListenerMediator
    {
        [Inject]
        public UnitCustomizationTurntableInputView view { get; set; }

        [Inject]
        public GarageSceneOnDragStartSignal onDragStartSignal { get; set; }

        [Inject]
        public GarageSceneOnDragSignal onDragSignal { get; set; }

        [Inject]
        public GarageSceneOnDragEndedSignal onDragEndedSignal { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();

            // These events only arrive while the customization menu mediator has this gesture
            // detectable registered with the input service, between its config-ready and disable.
            RegisterListener(view.gestureDetectable.gestureDragStartedSignal, GestureOnDragStart);
            RegisterListener(view.gestureDetectable.gestureDragSignal, GestureOnDrag);
            RegisterListener(view.gestureDetectable.gestureDragEndedSignal, GestureOnDragEnded);
        }

        /// <summary>
        /// Null gestures are dropped. Garage scenes receive drags through global signals, and other
        /// scenes drive their active turntable directly.
        /// </summary>
        private void GestureOnDragStart(GestureDetectable gd, Gesture gesture)
        {
            if (gesture == null)
            {
                return;
            }

            if (view.isSensoGarage)
            {
                onDragStartSignal.Dispatch(gesture);
            }
            else
            {
                // Drag start passes startPosition, while drag and drag end pass the current
                // position.
                view.scene.activeTurntable.OnDragStart(gesture.startPosition, gesture.deltaPosition);
            }
        }

        private void GestureOnDrag(GestureDetectable gd, Gesture gesture)
        {
            if (gesture == null)
            {
                return;
            }

            // The garage listeners get the full gesture and choose which positions to use
            // themselves.
            if (view.isSensoGarage)
            {
                onDragSignal.Dispatch(gesture);
            }
            else
            {
                // activeTurntable is looked up on every event rather than cached at drag start.
                view.scene.activeTurntable.OnDrag(gesture.position, gesture.deltaPosition);
            }
        }

        private void GestureOnDragEnded(GestureDetectable gd, Gesture gesture)
        {
            if (gesture == null)
            {
                return;
            }

            if (view.isSensoGarage)
            {
                onDragEndedSignal.Dispatch(gesture);
            }
            else
            {
                view.scene.activeTurntable.OnDragEnded(gesture.position, gesture.deltaPosition);
            }
        }
    }
}
