/*
 * Connects the view's two optional input sources to the garage. Clicks from the InputDetectable go
 * to the view's raycast, and its drag start, drag and drag end events call the matching methods on
 * the turntable taken from BackgroundScenes.sensoGarage. Drag events from the GestureDetectable
 * are not handled here. They are re-dispatched as the three garage-scene drag signals carrying the
 * Gesture. A source that is not assigned on the view has no listeners registered.
 */
using UnityEngine;

namespace RalveZa
{
    public class GarageSceneInputMediator : ListenerMediator
    {
        [Inject]
        public GarageSceneInputView view { get; set; }

        [Inject]
        public GarageSceneOnDragStartSignal onDragStartSignal { get; set; }

        [Inject]
        public GarageSceneOnDragSignal onDragSignal { get; set; }

        [Inject]
        public GarageSceneOnDragEndedSignal onDragEndedSignal { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();

            if (view.inputDetectable != null)
            {
                RegisterListener<InputDetectable>(view.inputDetectable.inputClickSignal, view.OnSceneClick, ListenerMediationEvent.WHILE_ENABLED);
                // The explicit type arguments pick the (InputDetectable, Vector2) overload of
                // GestureOnDrag, not the Gesture overload.
                RegisterListener<InputDetectable, Vector2>(view.inputDetectable.inputDragSignal, GestureOnDrag, ListenerMediationEvent.WHILE_ENABLED);
                RegisterListener<InputDetectable>(view.inputDetectable.inputDragStartSignal, GestureOnDragStarted, ListenerMediationEvent.WHILE_ENABLED);
                RegisterListener<InputDetectable>(view.inputDetectable.inputDragEndedSignal, GestureOnDragEnded, ListenerMediationEvent.WHILE_ENABLED);
            }

            if (view.gestureDetectable != null)
            {
                RegisterListener<GestureDetectable, Gesture>(view.gestureDetectable.gestureDragStartedSignal, GestureOnDragStart, ListenerMediationEvent.WHILE_ENABLED);
                // Here the type arguments select the (GestureDetectable, Gesture) overload of
                // GestureOnDrag.
                RegisterListener<GestureDetectable, Gesture>(view.gestureDetectable.gestureDragSignal, GestureOnDrag, ListenerMediationEvent.WHILE_ENABLED);
                RegisterListener<GestureDetectable, Gesture>(view.gestureDetectable.gestureDragEndedSignal, GestureOnDragEnded, ListenerMediationEvent.WHILE_ENABLED);
            }
        }

        private void GestureOnDrag(InputDetectable input, Vector2 drag)
        {
            // The turntable is looked up from the static scene holder at event time, not taken
            // from the view.
            UnitTurntable activeTable = BackgroundScenes.sensoGarage.activeTurntable;
            activeTable.OnDrag(drag);
        }

        private void GestureOnDragStarted(InputDetectable input)
        {
            UnitTurntable activeTable = BackgroundScenes.sensoGarage.activeTurntable;
            activeTable.OnDragStart();
        }

        private void GestureOnDragEnded(InputDetectable input)
        {
            UnitTurntable activeTable = BackgroundScenes.sensoGarage.activeTurntable;
            activeTable.OnDragEnded();
        }

        private void GestureOnDragStart(GestureDetectable gd, Gesture gesture)
        {
            // A null gesture is dropped, so listeners on these signals never receive null from
            // this mediator.
            if (gesture == null)
                return;

            onDragStartSignal.Dispatch(gesture);
        }

        private void GestureOnDrag(GestureDetectable gd, Gesture gesture)
        {
            if (gesture == null)
                return;

            onDragSignal.Dispatch(gesture);
        }

        private void GestureOnDragEnded(GestureDetectable gd, Gesture gesture)
        {
            if (gesture == null)
                return;

            onDragEndedSignal.Dispatch(gesture);
        }
    }
}
