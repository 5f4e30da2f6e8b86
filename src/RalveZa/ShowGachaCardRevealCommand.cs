/*
 * Shows the gacha card reveal for the injected item. If a confirm dialog is on top, a coroutine
 * checks each frame until the dialog is gone, then pushes the reveal. Otherwise, when the
 * leaderboard, message portal or settings view is on top, the headquarters view and home scene are
 * hidden first. The reveal is then pushed at once. The item is handed to the reveal view when its
 * push completes.
 */
using System.Collections;
using strange.extensions.command.impl;

namespace RalveZa
{
	public class ShowGachaCardRevealCommand : Command
	{
		private ItemVO gachaCached = null;

		[Inject]
		public ItemVO gachaItem { get; set; }
		
		[Inject]
		public INavigationService navigationService { get; set; }

		[Inject]
		public IOperationExecutor operationExecutor { get; set; }
		
		public override void Execute()
		{
            gachaCached = gachaItem;
			if (navigationService.IsViewOnTop(ViewId.CONFIRM_DIALOG))
			{
				operationExecutor.Execute(WaitOnComfirmDialogToGoAway());
				// Covers the frames spent waiting for the dialog. The reveal's push callback calls
				// Release.
				Retain();
			}
            else
			{
				if (navigationService.IsViewOnTop(ViewId.LEADERBOARD) ||
					navigationService.IsViewOnTop(ViewId.MESSAGE_PORTAL) ||
					navigationService.IsViewOnTop(ViewId.GAME_SETTINGS))
				{
					// Hide HQ when leaderboard is on top for faster transitions
					UIPrefabDataBase.ViewByViewId(ViewId.HEADQUARTERS).presentable.HideView(false);

					HomeSceneView hqScene = BackgroundScenes.homeScene;
					hqScene.gameObject.SetActive(false);
				}

				ShowGatchaCardReveal();
			}
		}

		private IEnumerator WaitOnComfirmDialogToGoAway()
		{
			// Checks once per frame with no time limit, so it waits for as long as the dialog
			// stays on top.
			while (true)
			{
				if (!navigationService.IsViewOnTop(ViewId.CONFIRM_DIALOG))
				{
                    ShowGatchaCardReveal();
					yield break;
				}

				yield return null;
			}
		} 

        private void ShowGatchaCardReveal()
        {
            navigationService.PushModalView<GachaCardReveal2DView>(ViewId.GACHA_CARD_REVEAL)
                .Then((GachaCardReveal2DView cardReveal) =>
                {
                    cardReveal.gachaToOpen = gachaCached;
                    Release();
                });
        }
	}
}
