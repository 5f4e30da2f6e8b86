/*
 * Runs named countdown timers on a Unity View and dispatches MatchTutorialTimerDoneSignal with a
 * timer's id when it reaches zero. StartTimer and DeleteTimer edit the shared id-to-seconds
 * dictionary, and Update subtracts the frame time from every entry each frame. Expired ids are
 * collected in finishedTimers and removed only after all signals for that frame have been
 * dispatched. Init throws away all running timers, so it should be called before timers are
 * started.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.signal.impl;
using RalveZa;
using strange.extensions.mediation.impl;

namespace RalveZa
{	
	public class MatchTutorialTimerDoneSignal : Signal<string> {}
	
	public class MatchTutorialService : View, IMatchTutorialService
	{	
		private Dictionary<string, float> timers = new Dictionary<string, float>();
		private bool initialized = true;
		private List<string> finishedTimers = new List<string>();
	
		[Inject]
		public MatchTutorialTimerDoneSignal matchTutorialTimerDoneSignal { get; set; }

		public void Init()
		{	
			if (timers != null && timers.Count > 0)
			{
				Logger.Warn("MatchTutorialService was called to Init when timers were actively running. All active timers will now be cleared.");
			}

			timers = new Dictionary<string, float>();
			initialized = true;
		}

		public void StartTimer(string id, float duration)
		{	
			if (timers.ContainsKey(id))
			{
				Logger.Warn("Overwriting timer " + id);
			}

			// Replaces any earlier duration for the same id. Dropping the id from finishedTimers
			// means a timer restarted from a done-signal listener is not removed at the end of
			// that frame's Update.
			timers[id] = duration;
			finishedTimers.Remove(id);
		}

		public void DeleteTimer(string id)
		{
			if (timers.ContainsKey(id))
			{
				timers.Remove(id);
			}
			else
			{
				Logger.Warn("Trying to delete non-existent timer: " + id);
			}
		}

		public bool DoesTimerExist(string id)
		{
			if (timers.ContainsKey(id))
			{
				return true;
			}

			return false;
		}

		void Update()
		{	
			if (timers != null && timers.Count > 0)
			{	
				finishedTimers.Clear();

				// Iterates over a copy of the keys because listeners may start or delete timers
				// during Dispatch. The ContainsKey check skips ids deleted earlier in the same
				// pass.
				List<string> keys = new List<string>(timers.Keys);
				for (int i = 0; i < keys.Count; i++)
				{
					string key = keys[i];
					if (!timers.ContainsKey(key))
					{
						continue;
					}
					timers[key] -= Time.deltaTime;
					// For example, a 1.0 second timer at 0.02 seconds per frame reaches zero after
					// about 50 frames and fires once, because it is removed below.
					if (timers[key] <= 0f)
					{
						finishedTimers.Add(key);
						matchTutorialTimerDoneSignal.Dispatch(key);
					}
				}

				for (int i = 0; i < finishedTimers.Count; i++)
				{
					timers.Remove(finishedTimers[i]);
				}
			}
		}
	}
}
