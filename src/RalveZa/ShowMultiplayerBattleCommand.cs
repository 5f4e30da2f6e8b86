using strange.extensions.command.impl;
using UnityEngine;

namespace RalveZa
{
	/// <summary>
	/// Opens the battles menu as a modal view.
	/// </summary>
	public class ShowMultiplayerBattleCommand : Command
	{
		[Inject]
		public INavigationService navigationService { get; set; }

		public override void Execute()
		{
			navigationService.PushModalView(ViewId.BATTLESMENU);
		}
	}
}
