/*
 * Player-loop points for main-thread dispatch; AfterUpdate is marked Obsolete.
 */
using System;

namespace UniRx
{
	public enum MainThreadDispatchType
	{
		Update,
		FixedUpdate,
		EndOfFrame,
		GameObjectUpdate,
		LateUpdate,
		[Obsolete]
		AfterUpdate
	}
}
