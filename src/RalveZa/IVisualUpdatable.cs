/*
 * Defines a single call that refreshes an implementer's visuals.
 */
using UnityEngine;

namespace RalveZa
{
	public interface IVisualUpdatable
	{
		void UpdateVisuals();
	}
}
