/*
 * Drives one player's HUD bar from match state and broadcast signals. When the view binds a
 * player, its playerChangedSignal fires. OnPlayerChanged then requests the profile picture, sets
 * the level, prepares the funds widgets on the local player's bar and refreshes name and health.
 * Fund update, fund preview and shutter signals reach every bar, so each handler first drops
 * events for other players. At turn start the local bar's funds container is locked or unlocked,
 * and on destroy the profile texture is handed back to the friends service.
 */
using UnityEngine;

namespace RalveZa
{
	public class HudPlayerContainerMediator : ListenerMediator
	{
		[Inject]
		public HudPlayerContainerView view {get;set;}

		[Inject]
		public IMatchPlayers matchPlayers { get; set; }

		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		[Inject]
		public IFriendsService friendsService { get; set; }

		[Inject]
		public HudUpdatePlayerFundsSignal updatePlayerFundsSignal { get; set; }

		[Inject]
		public HudPreviewPlayerFundsSignal previewPlayerFundsSignal { get; set; }

		[Inject]
		public HudSetPlayerScoreBarShutterStateSignal hudSetPlayerScoreBarShutterStateSignal { get; set; }

		[Inject]
		public UpdateInfoBarPlayerDetailsSignal updateInfoBarPlayerDetailsSignal { get; set; }

		[Inject]
		public IUnitDataProvider unitData { get; set; }

		[Inject]
		public BattleFlowPlayerTurnStateEnteredSignal playterTurnStateEnteredSignal { get; set; }

		protected override void RegisterListeners()
		{
			base.RegisterListeners();
			RegisterListener(view.playerChangedSignal, OnPlayerChanged, ListenerMediationEvent.ADD, ListenerMediationEvent.REMOVE);
			RegisterListener(hudSetPlayerScoreBarShutterStateSignal, OnSetPlayerShutterState, ListenerMediationEvent.ADD, ListenerMediationEvent.REMOVE);
			RegisterListener(updatePlayerFundsSignal, OnUpdatePlayerFunds, ListenerMediationEvent.ADD, ListenerMediationEvent.REMOVE);
			RegisterListener(previewPlayerFundsSignal, OnPreviewPlayerFunds, ListenerMediationEvent.ADD, ListenerMediationEvent.REMOVE);
			RegisterListener(view.profileContainer.GetComponent<InputDetectable>().inputClickSignal, OnPlayerClicked, ListenerMediationEvent.ADD, ListenerMediationEvent.REMOVE);
	
			RegisterListener(playterTurnStateEnteredSignal, OnNewTurnStarted, ListenerMediationEvent.ADD, ListenerMediationEvent.REMOVE);
		}

		private void OnPlayerChanged()
		{
			var viewPlayer = view.associatedPlayer;
			var currentPlayer = currentMatchService.currentMatch.state.currentPlayerState;
			// Reference comparison: true only when the view holds the very same state object the
			// match reports as current.
			bool isCurrentPlayer = viewPlayer == currentPlayer;

			var playerModel = currentMatchService.currentMatch.players.GetPlayer(viewPlayer.id);
			var playerVO = playerModel.vo;
			var currentMatch = currentMatchService.currentMatch;

			string photoUrl = playerVO.photo_url;
			// The picture arrives later through OnProfilePictureUpdated, which assigns it to the
			// view's texture.
			friendsService.UpdateProfilePicture(OnProfilePictureUpdated, photoUrl, playerVO.id, false);

			view.levelLabel.SetLabel(playerVO.level.ToString());

			HudFundsMode fundsMode = currentMatch.settings.fundsActive ? HudFundsMode.Standard : HudFundsMode.Disabled;
			// Only the local player's bar initializes its funds containers; their Init ignores
			// repeat calls, so a second player change keeps the first fundsMode.
			if (viewPlayer.id == matchPlayers.localPlayer.id)
			{
				view.fundsContainer.Init(fundsMode);
				view.fundsContainer2.Init(fundsMode);
				// At zero the containers already show "0" from Init; the update passes equal start
				// and end values, so no particles play.
				if (viewPlayer.funds > 0)
				{
					view.fundsContainer.UpdateFunds(viewPlayer.funds, viewPlayer.funds, true);
					view.fundsContainer2.UpdateFunds(viewPlayer.funds, viewPlayer.funds, true);
				}
			}

			view.UpdateValues(playerVO, isCurrentPlayer);
		}

		private void OnSetPlayerShutterState(PlayerStateModel playerStateModel, bool isOpened)
		{
			// Every bar receives this signal, so events for other players are ignored by comparing
			// state object references.
			if (playerStateModel != view.associatedPlayer)
			{
				return;
			}

			view.healthBar.SetShutterState(isOpened);
		}

		private void OnUpdatePlayerFunds(PlayerStateModel playerStateModel, int initialFunds, int newFunds)
		{
			if (playerStateModel != view.associatedPlayer)
			{
				return;
			}

			view.UpdateFunds(initialFunds, newFunds);
		}

		private void OnPreviewPlayerFunds(PlayerStateModel playerStateModel, int initialFunds, int newFunds)
		{
			if(playerStateModel != view.associatedPlayer)
			{
				return;
			}

			view.PreviewFunds(initialFunds, newFunds);
		}

		private void OnPlayerClicked(InputDetectable input)
		{
			
		}

		private void OnProfilePictureUpdated(Texture2D texture)
		{
			view.profileTexture.mainTexture = texture;
		}

		private void OnNewTurnStarted()
		{
			// Locks when the current turn belongs to someone other than the local player; only the
			// first funds container is affected.
			view.fundsContainer.SetIsLocked(matchPlayers.localPlayer.id != currentMatchService.currentMatch.state.currentPlayerState.id);
		}

		private void OnDestroy()
		{
			// Unity calls OnDestroy when the object is destroyed; whatever texture is currently
			// assigned is passed back for release.
			friendsService.ReleaseProfilePicture((Texture2D)view.profileTexture.mainTexture);
		}
	}
}
