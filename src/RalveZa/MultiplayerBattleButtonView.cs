/*
 * Hands the base SignalFiringButtonView the injected ShowMultiplayerBattleSignal as its
 * pressedSignal.
 */
using UnityEngine;
using strange.extensions.signal.api;

namespace RalveZa
{
	/// <summary>
	/// Button that fires ShowMultiplayerBattleSignal when pressed.
	/// </summary>
	public class MultiplayerBattleButtonView : SignalFiringButtonView
	{
		public MultiplayerBattleButtonView()
		{

		}

		[Inject]
		public ShowMultiplayerBattleSignal multiplayerBattleSignal { get; set; }

		public override IBaseSignal pressedSignal
		{
			// Null until injection sets the property, so reads before injection yield no signal.
			get { return multiplayerBattleSignal; }
		}
	}
}
