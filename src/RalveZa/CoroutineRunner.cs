/*
 * Lets classes that are not MonoBehaviours start Unity coroutines, by attaching an empty behaviour
 * to the context view object at construction and starting routines on it.
 */
using System.Collections;
using UnityEngine;
using strange.extensions.context.api;

namespace RalveZa
{

	public class CoroutineRunner : ICoroutineRunner
    {
		RoutineRunnerBehaviour mb;

		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject contextView { get; set; }

		[PostConstruct]
		public void PostConstruct()
		{
			// Coroutines started through this runner stop if the context view object is destroyed
			// or deactivated.
			mb = contextView.AddComponent<RoutineRunnerBehaviour>();
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return mb.StartCoroutine(routine);
		}
	}

	public class RoutineRunnerBehaviour : MonoBehaviour
	{
	}
}
