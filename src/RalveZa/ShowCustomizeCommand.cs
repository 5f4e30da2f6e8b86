/*
 * Resets the navigation stack to the main view and pushes headquarters.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
	public class ShowCustomizeCommand : Command
	{
		[Inject]
		public INavigationService navigationService { get; set; }
		
		public override void Execute()
		{
			navigationService.PopToMainAndPushView(ViewId.HEADQUARTERS);
		}
	}
}
