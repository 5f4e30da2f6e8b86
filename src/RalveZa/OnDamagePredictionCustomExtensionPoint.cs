using strange.extensions.signal.impl;

namespace RalveZa
{
	/// <summary>
	/// Carries the points an action is predicted to give the current player, for the power bars
	/// (HudPowerBarsContainerMediator).
	/// </summary>
	public class OnDamagePredictionCustomExtensionPoint : Signal<int>
	{
	}
}
