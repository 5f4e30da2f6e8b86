/*
 * Pushes the super powers setup view as a modal through the navigation service.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
	public class ShowSuperPowersSetupCommand : Command
	{	
		[Inject]
		public INavigationService navigationService { get; set; }

		public override void Execute()
		{
			navigationService.PushModalView(ViewId.SUPER_POWERS_SETUP);
		}
	}
}
