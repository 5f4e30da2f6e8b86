/*
 * Connects touch gestures and a lock signal to MatchCameraView. On register it sizes the view from
 * the current map; while enabled it registers the gesture detectable with the input service, makes
 * the match camera EasyTouch's only touch camera, and forwards one-finger drags, two-finger drags
 * and pinches to the view. Disabling restores the earlier touch cameras and removes every handler.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace RalveZa
{
    public class MatchCameraMediator : ListenerMediator
    {
        [Inject]
        public MatchCameraView view { get; set; }

        [Inject]
        public ICurrentMatchService matchService { get; set; }
        
        [Inject]
        public IInputService inputService { get; set; }

        [Inject]
        public UnitActionSystemController unitActionSystemController { get; set; }

        [Inject]
        public SetMatchCameraLockedSignal setMatchCameraLockedSignal { get; set; }

        private GestureDetectable gestureDetectable;

        private System.Collections.Generic.List<ECamera> prevEasyTouchCameras;
        
        public override void OnRegister()
        {
            MapModel mapModel = matchService.currentMatch.map;
            // The view gets the map size before the base registration runs.
            view.Init(mapModel.width, mapModel.height);

            base.OnRegister();
        }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            
            RegisterListener(setMatchCameraLockedSignal, OnSetMatchCameraLocked);
        }

        protected override void OnEnable()
        {
            //get gesture listener
            gestureDetectable = GetComponent<GestureDetectable>();
            inputService.RegisterForGestures(gestureDetectable);

            //set our own easytouch camera(we must use one for tests), first save old ones to restore them later
            prevEasyTouchCameras = new System.Collections.Generic.List<ECamera>(EasyTouch.instance.touchCameras);
            EasyTouch.instance.touchCameras.Clear();
            EasyTouch.SetCamera(view.matchCamera);

            // Each subscription here has a matching removal in OnDisable; one left without it
            // would keep firing after the mediator is disabled.
            EasyTouch.On_DragStart += On_DragStart;
            EasyTouch.On_Drag += On_Drag;
            EasyTouch.On_DragEnd += On_DragEnd;

            EasyTouch.On_DragStart2Fingers += On_DragStart2Fingers;
            EasyTouch.On_Drag2Fingers += On_Drag2Fingers;
            EasyTouch.On_DragEnd2Fingers += On_DragEnd2Fingers;
            EasyTouch.On_Cancel2Fingers += On_Cancel2Fingers;

            EasyTouch.On_PinchIn += On_PinchIn;
            EasyTouch.On_PinchOut += On_PinchOut;
            EasyTouch.On_PinchEnd += On_PinchEnd;

            base.OnEnable();
        }
        
        protected override void OnDisable()
        {
            //unregister listener
            inputService.DeregisterForGestures(gestureDetectable);
            
            //restore old easytouch cameras!
            EasyTouch.instance.touchCameras = prevEasyTouchCameras;

            EasyTouch.On_DragStart -= On_DragStart;
            EasyTouch.On_Drag -= On_Drag;
            EasyTouch.On_DragEnd -= On_DragEnd;

            EasyTouch.On_DragStart2Fingers -= On_DragStart2Fingers;
            EasyTouch.On_Drag2Fingers -= On_Drag2Fingers;
            EasyTouch.On_DragEnd2Fingers -= On_DragEnd2Fingers;
            EasyTouch.On_Cancel2Fingers -= On_Cancel2Fingers;

            EasyTouch.On_PinchIn -= On_PinchIn;
            EasyTouch.On_PinchOut -= On_PinchOut;
            EasyTouch.On_PinchEnd -= On_PinchEnd;

            base.OnDisable();
        }
        
        private void OnSetMatchCameraLocked(bool locked)
        {
            view.SetLocked(locked);
        }

        private void On_DragStart(Gesture gesture)
        {
            // Camera drag start yields to an active unit-action drag, so the map does not pan
            // while that drag is in progress.
            if (unitActionSystemController.dragCurrentlyActive)
            {
                return;
            }

            // Only the first finger of a lone touch counts here; multi-touch drags arrive through
            // the two-finger handlers instead.
            if (gesture.fingerIndex != 0 || gesture.touchCount != 1) return;

            view.OnDragStart(gesture.position, gesture.deltaPosition, gesture.touchCount);
        }

        private void On_Drag(Gesture gesture)
        {
            if (unitActionSystemController.dragCurrentlyActive)
            {
                return;
            }

            if (gesture.fingerIndex != 0 || gesture.touchCount != 1) return;

            view.OnDrag(gesture.position, gesture.deltaPosition, gesture.touchCount);
        }
        
        private void On_DragEnd(Gesture gesture)
        {
            // Unlike start and drag, the end is forwarded even during a unit-action drag, as long
            // as it is a single first-finger touch.
            if (gesture.fingerIndex != 0 || gesture.touchCount != 1) return;

            view.OnDragEnded(gesture.position, gesture.deltaPosition, gesture.touchCount);
        }

        private void On_DragStart2Fingers(Gesture gesture)
        {
            // Two-finger drags reach the same view methods without any filtering, carrying their
            // own touchCount.
            view.OnDragStart(gesture.position, gesture.deltaPosition, gesture.touchCount);
        }

        private void On_Drag2Fingers(Gesture gesture)
        {
            view.OnDrag(gesture.position, gesture.deltaPosition, gesture.touchCount);
        }

        private void On_DragEnd2Fingers(Gesture gesture)
        {
            view.OnDragEnded(gesture.position, gesture.deltaPosition, gesture.touchCount);
        }

        private void On_Cancel2Fingers(Gesture gesture)
        {
            // A cancelled two-finger gesture is handled as a drag end, so the view still gets an
            // end call.
            view.OnDragEnded(gesture.position, gesture.deltaPosition, gesture.touchCount);
        }

        private void On_PinchIn(Gesture gesture)
        {
            // Pinch handlers pass the pinch delta rather than the position delta.
            view.OnPinchIn(gesture.position, gesture.deltaPinch);
        }

        private void On_PinchOut(Gesture gesture)
        {
            view.OnPinchOut(gesture.position, gesture.deltaPinch);
        }

        private void On_PinchEnd(Gesture gesture)
        {
            view.OnPinchEnd(gesture.position, gesture.deltaPinch);
        }

        /// <summary>
        /// Calls to this method are compiled only when UNITY_EDITOR is defined, so other builds
        /// contain no logging calls.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        private void LogInput(string name, Gesture gesture)
        {
            Logger.Log($"MatchCam.{name}: f{Time.frameCount} [pos={gesture.position}, d={gesture.deltaPosition}, pinch={gesture.deltaPinch}, touches={gesture.touchCount}]",
                GameLoggerLevel.CAMERA);
        }
    }
}
