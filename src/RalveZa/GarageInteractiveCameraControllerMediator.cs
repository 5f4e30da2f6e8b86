/*
 * Forwards garage-scene drag gestures to the camera controller view. Each of the three injected
 * signals (start, drag, end) is bound in RegisterListeners to a handler that passes the gesture's
 * position and deltaPosition unchanged to the matching view method.
 */
using UnityEngine;

namespace RalveZa
{
	public class GarageInteractiveCameraControllerMediator : ListenerMediator
	{
		[Inject]
		public GarageInteractiveCameraControllerView view{ get; set; }

		[Inject]
		public GarageSceneOnDragStartSignal onDragStartSignal{ get; set; }

		[Inject]
		public GarageSceneOnDragSignal onDragSignal{ get; set; }

		[Inject]
		public GarageSceneOnDragEndedSignal onDragEndedSignal{ get; set; }

		protected override void RegisterListeners()
		{
			base.RegisterListeners();

			RegisterListener<Gesture>(onDragStartSignal, OnDragStart);
			RegisterListener<Gesture>(onDragSignal, OnDrag);
			RegisterListener<Gesture>(onDragEndedSignal, OnDragEnded);
		}

		void OnDragStart(Gesture gesture)
		{
			view.OnDragStart(gesture.position, gesture.deltaPosition);
		}

		void OnDrag(Gesture gesture)
		{
			view.OnDrag(gesture.position, gesture.deltaPosition);
		}

		void OnDragEnded(Gesture gesture)
		{
			view.OnDragEnded(gesture.position, gesture.deltaPosition);
		}
	}
}
