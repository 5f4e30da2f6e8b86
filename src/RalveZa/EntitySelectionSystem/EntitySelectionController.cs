/*
 * Builds and runs the entity-selection state machine for this view's lifetime. A coroutine creates
 * one blackboard and injects it from the match injector. It registers a disabled state and an
 * enabled sub-machine holding unselected and selected states, with disabled and unselected as the
 * initial ones. It waits one frame before starting, and the machine is stopped when the view is
 * destroyed.
 */
using System.Collections;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa.EntitySelectionSystem
{
	public class EntitySelectionController : View
	{
		[Inject(GameSceneInjection.MATCH_INJECTION_BINDER)]
		public ICrossContextInjectionBinder matchInjector { get; set; }

		[Inject]
		public IStateMachine<EntitySelectionBlackboard> highLevelStateMachine { get; set; }

		protected override void Start()
		{
			base.Start();
			StartCoroutine(ConfigureStateMachine());
		}

		private IEnumerator ConfigureStateMachine()
		{
			var blackboard = new EntitySelectionBlackboard();
			matchInjector.injector.Inject(blackboard);

			highLevelStateMachine.id = "EntitySelectionController";
			highLevelStateMachine.data = blackboard;
			highLevelStateMachine.AddState<EntitySelectionDisabledState>(blackboard);

			var enabledStateMachine = highLevelStateMachine.AddState<EntitySelectionEnabledStateMachine>(blackboard);
			enabledStateMachine.AddState<EntitySelectionEnabledUnselectedState>(blackboard);
			// The selected state is a MonoBehaviour, so it is added as a component on this object
			// instead of being constructed plainly.
			enabledStateMachine.AddState<EntitySelectionEnabledSelectedState>(gameObject.AddComponent<EntitySelectionEnabledSelectedState>(), blackboard);
			enabledStateMachine.SetInitialState<EntitySelectionEnabledUnselectedState>();

			highLevelStateMachine.SetInitialState<EntitySelectionDisabledState>();

			// Set before Start so states can already reach the sub-machine through the blackboard
			// when they first run.
			blackboard.enabledState = enabledStateMachine;
			// Start is called on the frame after setup, not inside Start of this view.
			yield return null;

			highLevelStateMachine.Start();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			highLevelStateMachine.Stop();
		}
	}
}
