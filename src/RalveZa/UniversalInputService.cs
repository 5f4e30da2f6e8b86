/*
 * Routes NGUI UICamera callbacks and EasyTouch gestures to one shared instance of each input
 * state. Init builds the static data pool once, resets the group table, assigns the UICamera
 * delegates and starts a loop that dispatches the back-button signal when Escape is released. When
 * EasyTouch reports ready, the service configures it and subscribes to its gestures. Each event
 * first passes ConsumeEvent; an event that survives gets a pooled InputMessageData, which is
 * filled in and passed to a state's OnEnter. Input is on only while all five state-flag bits are
 * set, tracked globally or per named group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Collections.Specialized;
using strange.extensions.pool.api;
using strange.extensions.pool.impl;
using strange.framework.api;

namespace RalveZa {
	public class UniversalInputService : IInputService {
		/// <summary>
		/// Lets the pool create fresh InputMessageData objects, whatever type is requested. In the
		/// generic overload, T must be assignable from InputMessageData, or the cast throws
		/// InvalidCastException.
		/// </summary>
		private class InputMessageDataInstanceProvider : IInstanceProvider {
			public InputMessageDataInstanceProvider ()
			{
			}

			public T GetInstance<T>() {
				object instance = new InputMessageData();
				return (T)instance;
			}

			public object GetInstance(Type key) {
				return new InputMessageData();
			}
		}

		/// <summary>
		/// 31 sets the five lowest bits. Input counts as enabled only when the flags equal exactly
		/// this value, so clearing any one bit turns everything off.
		/// </summary>
		private const int allInputStateFlags = 31;

		/// <summary>
		/// int.MaxValue sets bits 0 to 30, so every mask created below reads true against it; the
		/// zero vector reads false for all of them. The service and group masks are only ever
		/// assigned one of these two.
		/// </summary>
		static BitVector32 inputEventMaskAll = new BitVector32 ( int.MaxValue );
		static BitVector32 inputEventMaskNone = new BitVector32 ( 0 );

		/// <summary>
		/// CreateMask() returns 1, and each chained call returns the previous mask shifted left by
		/// one. That gives click 1, double-click 2, press 4, hover 8, select 16, scroll 32, drag
		/// 64, swipe 128 and pinch 256.
		/// </summary>
		private static readonly int inputEventMaskClick = BitVector32.CreateMask();
		private static readonly int inputEventMaskDoubleClick = BitVector32.CreateMask(inputEventMaskClick);
		private static readonly int inputEventMaskPress = BitVector32.CreateMask(inputEventMaskDoubleClick);
		private static readonly int inputEventMaskHover = BitVector32.CreateMask(inputEventMaskPress);
		private static readonly int inputEventMaskSelect = BitVector32.CreateMask(inputEventMaskHover);
		private static readonly int inputEventMaskScroll = BitVector32.CreateMask(inputEventMaskSelect);
		private static readonly int inputEventMaskDrag = BitVector32.CreateMask(inputEventMaskScroll);
		private static readonly int inputEventMaskSwipe = BitVector32.CreateMask(inputEventMaskDrag);
		private static readonly int inputEventMaskPinch = BitVector32.CreateMask(inputEventMaskSwipe);

		/// <summary>
		/// Current input filter. In case of moddal windows or other input exlusive events it is set to a method
		/// that takes input object and decides whether it should be consumed (for example, by checking whether this input
		/// is parent of the currently opened window).
		/// </summary>
		private Predicate<GameObject> currentFilter;

		/// <summary>
		/// Runs the back-key loop that Init starts, so it must be injected before Init is called.
		/// </summary>
		[Inject]
		public IOperationExecutor executor {get; set;}

		/// <summary>
		/// A named set of components that is enabled and disabled together. The group has its own
		/// flags and mask, separate from the service's.
		/// </summary>
		class InputGroup 
		{
			public string name;
			public MonoBehaviour[] components;

			/// <summary>
			/// New groups start fully enabled: every mask bit is on and all five flags are set.
			/// </summary>
			public BitVector32 inputEventMask = new BitVector32 ( int.MaxValue );
			private int inputStateFlags = allInputStateFlags;

			public InputGroup(string name, MonoBehaviour[] components) 
			{
				this.name = name;
				this.components = components;
			}

			/// <summary>
			/// Sets or clears the changer's bits, and then switches the whole group. For example,
			/// with flags at 31, disabling a changer whose value is 2 gives 31 &amp; ~2 = 29, so
			/// the group turns off. Enabling 2 again gives 29 | 2 = 31, so it turns back on. Bits
			/// are not counted, so two disables of the same bit are undone by one enable.
			/// </summary>
			public void SetGroupState(bool isEnabled, InputStateFlags inputStateChanger) 
			{
				var wasAllEnabled = inputStateFlags == allInputStateFlags;
				inputStateFlags = isEnabled 
					? (int)inputStateChanger | inputStateFlags 
					: inputStateFlags & ~(int)inputStateChanger;
				var allInputsEnabled = inputStateFlags == allInputStateFlags;
				// Only the group's mask and its components change here. ConsumeEvent reads the
				// service's mask, not this one.
				inputEventMask = allInputsEnabled ? inputEventMaskAll : inputEventMaskNone;
				foreach ( var component in components ) 
				{
					// Each listed component is enabled only while all of the group's flags are
					// set.
					component.enabled = allInputsEnabled;
				}

				Logger.Log ("Group: "+name+ " : "+ wasAllEnabled+ " (" + inputStateChanger + "|" + isEnabled + ") -> " + allInputsEnabled, GameLoggerLevel.INPUT );
			}
		}
		/// <summary>
		/// Keyed by group name and created in Init, so registering a group before Init throws
		/// NullReferenceException.
		/// </summary>
		private Dictionary<string, InputGroup> inputGroups;

		/// <summary>
		/// One instance of each state serves every event of its kind. The pooled message data, not
		/// the state object, carries the per-event values.
		/// </summary>
		ClickInputState  clickInputState	= new ClickInputState();
		DoubleClickInputState doubleClickInputState = new DoubleClickInputState();
		PressInputState pressInputState		= new PressInputState ();
		HoverInputState hoverInputState		= new HoverInputState ();
		SelectInputState selectInputState	= new SelectInputState ();
		ScrollInputState scrollInputState	= new ScrollInputState ();
		DragInputState dragInputState		= new DragInputState ();
		DragStartInputState dragStartInputState = new DragStartInputState ();
		DragEndInputState dragEndInputState		= new DragEndInputState ();
		DragOverInputState dragOverInputState	= new DragOverInputState ();
		DragOutInputState dragOutInputState		= new DragOutInputState ();
		SwipeInputState swipeInputState				= new SwipeInputState ();
		SwipeStartInputState swipeStartInputState	= new SwipeStartInputState ();
		SwipeEndInputState swipeEndInputState		= new SwipeEndInputState ();
		PinchInInputState pinchInInputState			= new PinchInInputState ();
		PinchOutInputState pinchOutInputState		= new PinchOutInputState ();
		PinchEndInputState pinchEndInputState		= new PinchEndInputState ();

		[Inject]
		public BackButtonClickedSignal backButtonClickedSignal {get; set;}

		[Inject]
		public ToolTipExclusiveSignal toolTipExclusiveSignal { get; set; }

		[Inject]
		public InputFilterStatusSignal inputFilterStatusSignal { get; set; }

		/// <summary>
		/// Set in SetupEasyTouch once EasyTouch reports ready; before that, both fields are null.
		/// </summary>
		private EasyTouch easy;
		private Camera uiCamera;

		/// <summary>
		/// The service-wide mask that ConsumeEvent checks. It is either all bits or none.
		/// </summary>
		private BitVector32 inputEventMask = new BitVector32 ( int.MaxValue );

		/// <summary>
		/// Makes RegisterEasyTouchEvents subscribe the handlers only on its first call.
		/// </summary>
		private bool easyTouchEventsRegistered;

		// Flags of allowed input states
		private int inputStateFlags = allInputStateFlags;

		// List of objects registered for gestures
		List<GestureDetectable> registeredGestureDetectables = new List<GestureDetectable> ();

		/// <summary>
		/// Static, so every service instance shares one pool. Init creates the pool only if none
		/// exists yet.
		/// </summary>
		public static IPool<InputMessageData> inputMessageDataPool;

		public UniversalInputService ()
		{
		}

		/// <summary>
		/// Must run after injection, because it uses executor. It hooks NGUI right away, but
		/// EasyTouch setup waits for that library's ready event.
		/// </summary>
		public void Init ()
		{
			if(inputMessageDataPool == null) {
				inputMessageDataPool = new Pool<InputMessageData> ();
				inputMessageDataPool.instanceProvider = new InputMessageDataInstanceProvider ();
			}

			inputGroups = new Dictionary<string, InputGroup> ();

			// Setup NGUI input callbacks
			RegisterNGUIEvents ();

			// EasyTouch setup happens from this callback, not here, because it needs
			// EasyTouch.instance to exist.
			EasyTouch.On_EasyTouchIsReady += On_EasyTouchIsReady;

			executor.Execute ( UpdateAndroidInput() );
		}

		/// <summary>
		/// Endless loop that checks for an Escape release and then yields null. The check therefore
		/// runs once each time the executor resumes the loop.
		/// </summary>
		IEnumerator UpdateAndroidInput()
		{
			while ( true )
			{
				// Handle back key
				if ( Input.GetKeyUp ( KeyCode.Escape ) )
				{
					backButtonClickedSignal.Dispatch ( BackButtonClickedCommand.EBackButtonType.Android );
				}
				yield return null;
			}
		}

		/// <summary>
		/// Assigns each UICamera delegate with =, which replaces any handler set earlier. This
		/// service therefore becomes the only receiver of these NGUI callbacks.
		/// </summary>
		void RegisterNGUIEvents () {
			UICamera.inputOverride = true;
			UICamera.onClick = OnClick;
			UICamera.onDoubleClick = OnDoubleClick;
			UICamera.onHover = OnHover;
			UICamera.onPress = OnPress;
			UICamera.onSelect = OnSelect;
			UICamera.onScroll = OnScroll;
			UICamera.onDrag = OnDrag;
			UICamera.onDragStart = OnDragStart;
			UICamera.onDragOver = OnDragOver;
			UICamera.onDragOut = OnDragOut;
			UICamera.onDragEnd = OnDragEnd;
		}

		/// <summary>
		/// Public, and guarded by easyTouchEventsRegistered. Repeated calls, including the one from
		/// SetupEasyTouch, add the handlers only once.
		/// </summary>
		public void RegisterEasyTouchEvents ()
		{
			if (easyTouchEventsRegistered) 
			{
				return;
			}
			easyTouchEventsRegistered = true;

			EasyTouch.On_DragStart += On_DragStart;
			EasyTouch.On_Drag += On_Drag;
			EasyTouch.On_DragEnd += On_DragEnd;

			EasyTouch.On_SwipeStart += On_SwipeStart;
			EasyTouch.On_Swipe += On_Swipe;
			EasyTouch.On_SwipeEnd +=On_SwipeEnd;

			EasyTouch.On_TouchStart2Fingers += On_TouchStart2Fingers;
			EasyTouch.On_PinchIn += On_PinchIn;
			EasyTouch.On_PinchOut += On_PinchOut;
			EasyTouch.On_PinchEnd +=On_PinchEnd;

			EasyTouch.On_EasyTouchIsReady += On_EasyTouchIsReady;
		}

		/// <summary>
		/// Needs EasyTouch.instance and UISceneRoot.instance to be live. Picking is limited to the
		/// two named layers. nGUILayers holds only the UI camera's layer bit, so layer 5 would give
		/// 1 &lt;&lt; 5 = 32. touchCameras is cleared first, so the UI camera is the only touch
		/// camera.
		/// </summary>
		void SetupEasyTouch()
		{
			// Don't send broadcast messages
			easy = EasyTouch.instance;
			easy.useBroadcastMessage = false;
			easy.autoSelect = true;
			easy.pickableLayers =  LayerMask.GetMask( new[] {"game.scene", "game.ui" });
			// Give EasyTouch our camera
			uiCamera = UISceneRoot.instance.uiCamera.GetComponent<Camera>();
			easy.nGUICameras.Add (uiCamera);
			easy.nGUILayers = 1 << uiCamera.gameObject.layer;
			easy.touchCameras.Clear();
			easy.touchCameras.Add (new ECamera( uiCamera, false ));

			// Disable nGUI mode and enable EasyTouch
			easy.enabledNGuiMode = false;
			easy.enable = true;

			RegisterEasyTouchEvents ();
		}

		/// <summary>
		/// Skips objects that are already listed, so each detectable gets a gesture at most once
		/// per event. Delivery follows registration order.
		/// </summary>
		public void RegisterForGestures(GestureDetectable gestureDetectable) 
		{
			if (!registeredGestureDetectables.Contains (gestureDetectable))
				registeredGestureDetectables.Add (gestureDetectable);
		}

		/// <summary>
		/// Removing an object that is not listed does nothing. If this runs while OnGesture's
		/// foreach walks the list, List throws InvalidOperationException.
		/// </summary>
		public void DeregisterForGestures(GestureDetectable gestureDetectable)
		{
			registeredGestureDetectables.Remove (gestureDetectable);
		}

		/// <summary>
		/// A second registration under the same name logs an error and replaces the group. The old
		/// group's components keep their current enabled state.
		/// </summary>
		public void RegisterForInput(string groupName, MonoBehaviour[] inputComponents) 
		{ 
			if (inputGroups.ContainsKey (groupName))
			{
				Logger.Error ("Input group '" + groupName + "' already exists. Replacing old one.");
			}
			inputGroups [ groupName ] = new InputGroup ( groupName, inputComponents );
		}

		public void DeregisterForInput(string groupName)
		{
			if (!inputGroups.ContainsKey (groupName)) 
			{
				Logger.Error ("There is no input group with name '" + groupName + "'. Ignoring.");
			} 
			else 
			{
				inputGroups.Remove (groupName);
			}
		}

		/// <summary>
		/// When a group name is given, only that group changes and the method returns early,
		/// leaving the global flags untouched. Otherwise it uses the same set-or-clear arithmetic
		/// as SetGroupState on the service's own flags. With no arguments, it enables the Generic
		/// bit globally.
		/// </summary>
		public void SetInputState (bool isEnabled = true, InputStateFlags inputStateChanger = InputStateFlags.Generic, string inputGroup = null) 
		{
			if (inputGroup != null) 
			{
				if (!inputGroups.ContainsKey (inputGroup))
				{
					Logger.Error ("No such input group: " + inputGroup);
				} 
				else 
				{
					InputGroup group = inputGroups [inputGroup];
					group.SetGroupState (isEnabled, inputStateChanger);
				}
				return;
			}

			var wasAllEnabled = inputStateFlags == allInputStateFlags;
			inputStateFlags = isEnabled ? (int)inputStateChanger | inputStateFlags : inputStateFlags & ~(int)inputStateChanger;
			var allInputsEnabled = inputStateFlags == allInputStateFlags;
			inputEventMask = allInputsEnabled ? inputEventMaskAll : inputEventMaskNone;

			Logger.Log("All input "+wasAllEnabled + " (" + inputStateChanger + "|" + isEnabled + ") -> " + allInputsEnabled, GameLoggerLevel.INPUT);
		}

		/// <summary>
		/// Reports true when the chosen mask is not the empty one. An unknown group name logs an
		/// error and returns false.
		/// </summary>
		public bool GetInputState (string inputGroup = null) {
			if (inputGroup != null) 
			{
				if (!inputGroups.ContainsKey (inputGroup)) 
				{
					Logger.Error ("No such input group: " + inputGroup);
					return false;
				} 
				else 
				{
					var group = inputGroups [inputGroup];
					return !group.inputEventMask.Equals( inputEventMaskNone );
				}
			} else 
			{
				return !inputEventMask.Equals(inputEventMaskNone);
			}
		}

		/// <summary>
		/// Only one filter can be active. A second call while a filter is set is logged and
		/// ignored, and the status signal is not sent.
		/// </summary>
		public void SetInputFilter(Predicate<GameObject> filter)
		{
			if (currentFilter != null) {
				Logger.Error ("Input filter already exists. Make sure to clear it first. The new filter has been ignored.");
			} else {
				this.currentFilter = filter;
				Logger.Log ("Set new input filter", GameLoggerLevel.INPUT);
				this.inputFilterStatusSignal.Dispatch (true);
			}
		}

		/// <summary>
		/// With no argument, clears any filter. Otherwise it clears only when filter equals the
		/// current one by delegate equality, which means the same target and method. A mismatch
		/// does nothing and sends no signal.
		/// </summary>
		public void ClearCurrentFilter (Predicate<GameObject> filter = null) {
			if ((filter == null) || (currentFilter == filter)) {
				currentFilter = null;
				Logger.Log ("Input filter cleared.", GameLoggerLevel.INPUT);
				this.inputFilterStatusSignal.Dispatch(false);
			}
		}

		public bool IsFilterActive() {
			return (currentFilter != null);
		}

		/// <summary>
		/// Checks whether this input should be consumed.
		/// </summary>
		/// <returns><c>true</c> if this event should be consumed, <c>false</c> otherwise.</returns>
		/// <param name="go">Object that is sending the event.</param>
		/// <param name="eventMask">Event mask.</param>
		private bool ConsumeEvent(GameObject go, int eventMask) {
			if (go == null) {
				return true;
			}
			if (currentFilter != null && currentFilter (go)) {
				return true;
			}
			return !inputEventMask[eventMask];
		}

		void OnClick(GameObject go) {
			if (ConsumeEvent(go, inputEventMaskClick)) {
				return;
			}

			// A click that gets through first closes every open tooltip (no object has id 0), and
			// only then enters the click state.
			toolTipExclusiveSignal.Dispatch ( 0 );

			// Click data carries only the target. paramObj stays null.
			clickInputState.OnEnter (CreateInputData (go));
		}

		void OnDoubleClick(GameObject go) {
			if (ConsumeEvent(go, inputEventMaskDoubleClick)) {
				return;
			}
			doubleClickInputState.OnEnter (CreateInputData (go));
		}

		void OnHover (GameObject go, bool isHovered)
		{
			if (ConsumeEvent(go, inputEventMaskHover)) {
				return;
			}
			// The hovered flag goes both into paramObj, as a boxed value, and into state, which
			// the hover state reads.
			InputMessageData messageData = CreateInputData (go, isHovered);
			messageData.state = isHovered;
			hoverInputState.OnEnter (messageData);
		}

		void OnPress (GameObject go, bool isPressed)
		{
			if (ConsumeEvent(go, inputEventMaskPress)) {
				return;
			}

			// isPressed is stored twice, as a boxed paramObj and as state. PressInputState passes
			// state on to OnPress.
			InputMessageData messageData = CreateInputData (go, isPressed);
			messageData.state = isPressed;
			pressInputState.OnEnter (messageData);
		}

		void OnSelect (GameObject go, bool isSelected)
		{
			if (ConsumeEvent(go, inputEventMaskSelect)) {
				return;
			}
			// The selected flag is stored twice, as a boxed paramObj and as state.
			// SelectInputState reads state.
			InputMessageData messageData = CreateInputData (go, isSelected);
			messageData.state = isSelected;
			selectInputState.OnEnter (messageData);
		}

		void OnScroll (GameObject go, float delta)
		{
			if (ConsumeEvent(go, inputEventMaskScroll)) {
				return;
			}
			// The scroll amount is stored twice, as a boxed paramObj and as delta.
			InputMessageData messageData = CreateInputData (go, delta);
			messageData.delta = delta;
			scrollInputState.OnEnter (messageData);
		}

		void OnDrag (GameObject go, Vector2 delta2)
		{
			if (ConsumeEvent(go, inputEventMaskDrag)) {
				return;
			}
			// The drag vector is stored twice, as a boxed paramObj and as delta2. DragInputState
			// passes delta2 to OnDrag.
			InputMessageData messageData = CreateInputData (go, delta2);
			messageData.delta2 = delta2;
			dragInputState.OnEnter (messageData);
		}

		void OnDragStart (GameObject go)
		{
			// NGUI drag start, drag end, drag over and drag out all share the drag mask bit with
			// the EasyTouch drag handlers.
			if (ConsumeEvent(go, inputEventMaskDrag)) {
				return;
			}
			InputMessageData messageData = CreateInputData (go);
			dragStartInputState.OnEnter (messageData);
		}

		void OnDragEnd (GameObject go)
		{
			if (ConsumeEvent(go, inputEventMaskDrag)) {
				return;
			}
			InputMessageData messageData = CreateInputData (go);
			dragEndInputState.OnEnter (messageData);
		}

		void OnDragOver (GameObject go, GameObject obj)
		{
			if (ConsumeEvent(go, inputEventMaskDrag)) {
				return;
			}
			// The other object is stored both as paramObj and as obj.
			InputMessageData messageData = CreateInputData (go, obj);
			messageData.obj = obj;
			dragOverInputState.OnEnter (messageData);
		}

		void OnDragOut (GameObject go, GameObject obj)
		{
			if (ConsumeEvent(go, inputEventMaskDrag)) {
				return;
			}
			InputMessageData messageData = CreateInputData (go, obj);
			messageData.obj = obj;
			dragOutInputState.OnEnter (messageData);
		}

		/// <summary>
		/// Runs whenever EasyTouch fires its ready event.
		/// </summary>
		void On_EasyTouchIsReady () {
			SetupEasyTouch ();
		}

		/// <summary>
		/// Sends one gesture to each registered detectable in turn. Each detectable gets its own
		/// pooled data record, but all of them share the same Gesture object. messageDataType is
		/// changed to the gesture type after CreateInputData has set the input type.
		/// </summary>
		private void OnGesture(Gesture gesture, AbstractInputState state, int eventMask) {
			foreach (var gestureDetectable in registeredGestureDetectables) {
				GameObject go = gestureDetectable.gameObject;
				// A consumed detectable is skipped, and the ones after it still receive this
				// gesture.
				if (ConsumeEvent(go, eventMask)) {
					continue;
				}
				InputMessageData data = CreateInputData (go);
				data.gesture = gesture;
				data.messageDataType = MessageDataType.MessageDataGesture;
				state.OnEnter (data);
			}
		}

		void On_DragStart( Gesture gesture ) {
			OnGesture (gesture, dragStartInputState, inputEventMaskDrag);
		}
		void On_Drag( Gesture gesture ) {
			OnGesture (gesture, dragInputState, inputEventMaskDrag);
		}
		void On_DragEnd( Gesture gesture ) {
			OnGesture (gesture, dragEndInputState, inputEventMaskDrag);
		}

		void On_SwipeStart(Gesture gesture) {
			OnGesture (gesture, swipeStartInputState, inputEventMaskSwipe);
		}
		void On_Swipe(Gesture gesture) {
			OnGesture (gesture, swipeInputState, inputEventMaskSwipe);
		}
		void On_SwipeEnd(Gesture gesture) {
			OnGesture (gesture, swipeEndInputState, inputEventMaskSwipe);
		}

		/// <summary>
		/// Turns twist detection off at the start of every two-finger touch.
		/// </summary>
		void On_TouchStart2Fingers(Gesture gesture) {
			EasyTouch.SetEnableTwist( false );
		}
		void On_PinchIn(Gesture gesture) {
			OnGesture (gesture, pinchInInputState, inputEventMaskPinch);
		}
		void On_PinchOut(Gesture gesture) {
			OnGesture (gesture, pinchOutInputState, inputEventMaskPinch);
		}
		void On_PinchEnd(Gesture gesture) {
			OnGesture (gesture, pinchEndInputState, inputEventMaskPinch);
		}

		/// <summary>
		/// Returns data to the pool only when nothing retains it. Release calls this when the count
		/// drops to zero; a direct call while the data is retained does nothing.
		/// </summary>
		public void ReleaseInputData(InputMessageData data) {
			if(!data.retain)
				inputMessageDataPool.ReturnInstance (data);
		}

		/// <summary>
		/// Takes an instance from the shared pool and links it back to this service, so Release can
		/// return it later. It sets the target and paramObj and marks the type as input. Callers
		/// then fill in the fields specific to their event.
		/// </summary>
		protected InputMessageData CreateInputData(GameObject targetGameObject, object paramObj = null) {
			InputMessageData data = inputMessageDataPool.GetInstance();
			data.inputService = this;
			data.targetGameObject = targetGameObject;
			data.paramObj = paramObj;
			data.messageDataType = MessageDataType.MessageDataInput;
			return data;
		}
	}
}
