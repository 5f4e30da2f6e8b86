/*
 * Physics contact events are broadcast as six signals, split into collision and trigger events for
 * enter, stay and exit. Every one of them carries the same payload type, which holds the two
 * colliders involved.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace RalveZa
{
	public class CollisionEnterSignal : Signal<CollisionSignalData>
	{
	}

	public class CollisionExitSignal : Signal<CollisionSignalData>
	{
	}

	public class CollisionStaySignal : Signal<CollisionSignalData>
	{
	}

	public class TriggerEnterSignal : Signal<CollisionSignalData>
	{
	}

	public class TriggerExitSignal : Signal<CollisionSignalData>
	{
	}

	public class TriggerStaySignal : Signal<CollisionSignalData>
	{
	}

	public class CollisionSignalData
	{
		/// <summary>
		/// Both colliders are stored as given, and either may be null because nothing here checks
		/// them.
		/// </summary>
		public CollisionSignalData (Collider collider, Collider trigger)
		{
			this.collider = collider;
			this.trigger = trigger;
		}

		public Collider collider { get; set; }
		public Collider trigger { get; set; }
	}
}
