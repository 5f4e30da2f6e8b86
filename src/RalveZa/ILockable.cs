using UnityEngine;
using RalveZa;

namespace RalveZa
{
	/// <summary>
	/// Interface to achieve lock handling for UIButton, Toggle an AbstractButton.
	/// </summary>
	public interface ILockable
	{
	    /// <summary>
	    /// Applies the feature lock state to the control.
	    /// </summary>
	    void SetLockState(FeatureLockState lockState);
		/// <summary>
		/// Id used to look up this control's lock state.
		/// </summary>
		string GetLockId();
	}
}
