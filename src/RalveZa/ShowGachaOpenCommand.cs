/*
 * Pushes the gacha open view as a modal through the navigation service.
 */
using strange.extensions.command.impl;
using UnityEngine;

namespace RalveZa
{
	public class ShowGachaOpenCommand : Command
	{
		[Inject]
		public INavigationService navigationService { get; set; }
		
		public override void Execute()
		{
			navigationService.PushModalView(ViewId.GACHA_OPEN);
		}
	}
}
