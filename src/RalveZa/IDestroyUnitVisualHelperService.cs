using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RalveZa
{
/// <summary>
/// Handles the visuals when units are destroyed.
/// </summary>
public interface IDestroyUnitVisualHelperService {

		/// <summary>
		/// Plays the result without animation.
		/// </summary>
		void PlayWithoutAnim( DestroyUnitPlayerHelperCommandResult result );

		/// <summary>
		/// Registers a unit view to be killed when DelayKillUnits runs.
		/// </summary>
		void AddUnitToDelayKill( UnitView unitView );

		/// <summary>
		/// if any units were registered to the service
		/// to force kill, they will flash then explode
		/// at once all at the same time
		/// </summary>
		IEnumerator DelayKillUnits();

}
}
