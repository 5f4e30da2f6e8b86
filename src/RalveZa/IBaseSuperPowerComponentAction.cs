using UnityEngine;

namespace RalveZa
{
/// <summary>
/// The per-super-power component hooks.
/// </summary>
public interface IBaseSuperPowerComponentAction {
		/// <summary>
		/// Selects which component, by id, the following calls act on.
		/// </summary>
		void SetActiveComponent( string id );
		void OnSuperPowerActivated();
		void CleanUp();
}
}
