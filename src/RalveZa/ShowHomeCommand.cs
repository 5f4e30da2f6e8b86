/*
 * Shows the home screen: the navigation stack is reset to the main view and headquarters is pushed
 * onto it.
 */
using strange.extensions.command.impl;
using UnityEngine;

namespace RalveZa
{
    public class ShowHomeCommand : Command
    {
        [Inject]
        public INavigationService navigationService { get; set; }

        public override void Execute()
        {
            navigationService.PopToMainAndPushView(ViewId.HEADQUARTERS);
        }
    }
}
