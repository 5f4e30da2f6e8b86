/*
 * Keeps an ordered list of coroutine factories and plays them one after another for a result
 * through the injected executor, each finishing before the next starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	public class VisualExtensionPoint
	{
		[Inject]
		public IOperationExecutor executor { get; set; }

		/// <summary>
		/// Play order is the order of addition. Duplicates are allowed, and RemoveCoroutine drops
		/// only the first matching entry.
		/// </summary>
		private List<Func<PlayerCommandResultExtensionData, IEnumerator>> coroutines = new List<Func<PlayerCommandResultExtensionData, IEnumerator>>();

		public void AddCoroutine(Func<PlayerCommandResultExtensionData, IEnumerator> coroutine)
		{
			coroutines.Add(coroutine);
		}
		public void RemoveCoroutine(Func<PlayerCommandResultExtensionData, IEnumerator> coroutine)
		{
			coroutines.Remove(coroutine);
		}
		
		public IEnumerator Play(PlayerCommandResultExtensionData result)
		{
			// Changing the list while Play is running makes the foreach enumerator throw.
			foreach (var coroutine in coroutines)
			{
				yield return executor.ExecuteYieldable(coroutine(result));
			}
		}
	}
}
