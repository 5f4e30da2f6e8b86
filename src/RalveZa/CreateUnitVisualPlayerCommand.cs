/*
 * Builds the view for a newly created unit. It decides the initial visibility, requests a game
 * object at the created tile and waits one frame. It then orients the unit, sets its starting
 * state, and updates effects, fund displays and component visuals. Undo destroys that game object
 * and interrupts any movement still running on it.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
	public class CreateUnitVisualPlayerCommand : VisualPlayerCommand
	{
		private const float UNIT_DEPLOY_HEIGHT = 1.0f;

		[Inject]
		public IGameObjectService<UnitModel> unitViewService { get; set; }        

        [Inject]
        public IRewardsService rewardsService { get; set; }

		[Inject]
		public IMatchPlayers matchPlayers { get; set; }

		[Inject]
		public IMatchCameraService matchCameraService { get; set; }

		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		[Inject]
		public IGameObjectService<UnitModel> unitGameObjectService { get; set; }

		[Inject]
		public HudUpdatePlayerFundsSignal updatePlayerFundsSignal { get; set; }

		[Inject]
		public HudPreviewPlayerFundsSignal previewPlayerFundsSignal { get; set; }

		[Inject]
		public IMatchGridService gridService { get; set; }

		[Inject]
		public VisualPlaybackCommandEndedSignal visualPlaybackCommandEndedSignal { get; set; }

		public override IEnumerator PlayCommandVisuals(IPlayerCommandResult result, PlayerCommandExecutionMode visualMode)
		{
			var commandResult = (CreateUnitCommandResult)result;

			var isDeployingCeo = commandResult.isNewlyDeploying && commandResult.unitCreated.isSenso;
			// Visible unless an isSenso unit is being newly deployed or the result asks for an
			// invisible creation.
			bool initialVisibility = isDeployingCeo || commandResult.createAsInvisible ? false : true;

			bool spawningInHQ = false;
			// spawningInHQ is true only when the created unit's tile holds a unit whose unitClass
			// is "HQ". A null tile or an empty tile leaves it false.
			if (commandResult.unitCreated.currentTile != null && commandResult.unitCreated.currentTile.unit != null)
			{
				spawningInHQ = commandResult.unitCreated.currentTile.unit.unitClass == "HQ";
			}
			// A non-isSenso unit newly deployed into the HQ also starts hidden; it is revealed
			// further down.
			if (commandResult.isNewlyDeploying && !isDeployingCeo && spawningInHQ)
			{
				initialVisibility = false;
			}

			//create a new go
			var request = new CreateGameObjectRequest<UnitModel>(commandResult.unitCreated, initialVisibility);
			// True only when the local player is the player whose turn it currently is.
			request.isCurrentPlayer = matchPlayers.localPlayer == currentMatchService.currentMatch.state.currentPlayerState;
			request.initialPosition = gridService.TileToWorld(commandResult.locationCreated.position, commandResult.unitCreated.movementTypeFlag);
			yield return StartCoroutine(unitViewService.CreateNewGameObject(request));
			var newUnit = request.createdGameObject;

			//wait a frame for the new unit to be instantiated
			yield return null;			

			UnitMediator unitMediator = newUnit.GetComponent<UnitMediator>();

			// A null facingTile falls back to the team direction. Otherwise the unit turns toward
			// that tile's world position.
			if (commandResult.facingTile == null)
			{
				unitMediator.FaceTeamDirection();
			}
			else
			{
				Vector3 facingWorldPos = gridService.TileToWorld(commandResult.facingTile.position);
				unitMediator.FaceTowardsPosition(facingWorldPos);
			}

			if (isDeployingCeo)
			{
				// Camera centering is skipped for trigger deployments, but the deploy animation is
				// always played and awaited.
				if (!commandResult.deployedFromTrigger)
				{
					yield return StartCoroutine(matchCameraService.CenterOntoCoroutine(commandResult.unitCreated.currentTile));
				}

				var unloadView = newUnit.GetComponent<UnitDeployOrUnloadView>();
				yield return StartCoroutine(unloadView.UnloadOrDeployAnimCoroutine());
			}
			else
			{
				// A DEBUG_DEPLOY_STYLE of 1 leaves the new unit unselected instead of exhausted.
				if (currentMatchService.currentMatch.state.DEBUG_DEPLOY_STYLE == 1)
				{
					unitMediator.unitStateMachine.ChangeState<UnitUnselectedState>();
				}
				else
				{
					unitMediator.unitStateMachine.ChangeState<UnitFinishedTurnState>(); //Right after deploying the unit appears exhausted
				}
			}					

			UnitView unitView = newUnit.GetComponent<UnitView>();
			// Same condition as the hidden HQ spawn above. The unit is shown now, raised by
			// UNIT_DEPLOY_HEIGHT (1 unit on y) and set to its hologram state. All other units get
			// a drop shadow instead.
			if (commandResult.isNewlyDeploying && !isDeployingCeo && spawningInHQ)
			{
				unitView.SetVisibility(true);
				newUnit.transform.position += new Vector3(0, UNIT_DEPLOY_HEIGHT, 0);

				if (unitView != null)
					unitView.SetHologramState(true);
			}
			else
			{
				unitMediator.view.SetDropShadowEnabled(true);
			}

			unitMediator.view.SetDropShadowTransparancy(1);

			if (unitMediator.view.unitEffectView != null)
				unitMediator.view.unitEffectView.PlayStartEffects();

			// No funds preview for isSenso deployments or when the funds did not change.
			if (!isDeployingCeo && commandResult.warFundsInitialValue != commandResult.warFundsFinalValue)
				previewPlayerFundsSignal.Dispatch(commandResult.affectedPlayerState, commandResult.warFundsInitialValue, commandResult.warFundsFinalValue);

			// Only playback mode reports the end of the command, passing whether the unit started
			// visible.
			if (visualMode == PlayerCommandExecutionMode.Playback)
			{
				visualPlaybackCommandEndedSignal.Dispatch(initialVisibility);
			}

			//Trigger on ComponentResults for OnPostCreate
			if (unitView != null)
			{
				// OnPostCreate coroutines are started without waiting, so they run alongside the
				// rest of this method. Component types with no visual are skipped silently.
				foreach (var componentResult in commandResult.componentResults)
				{
					ICommandComponentVisual visual;
					if (unitView.commandComponentVisualDictionary.TryGetValue(componentResult.componentType, out visual))
					{
						StartCoroutine(visual.OnPostCreate(componentResult));
					}
				}
			}

			// For the remote player, the funds HUD moves from the initial value to the player's
			// current funds rather than to warFundsFinalValue.
			if (commandResult.affectedPlayerState.id == matchPlayers.remotePlayer.id)
			{
			    updatePlayerFundsSignal.Dispatch(commandResult.affectedPlayerState, commandResult.warFundsInitialValue, commandResult.affectedPlayerState.funds);
            }
        }

		/// <summary>
		/// Removes the created unit's game object, then looks it up again with the second argument
		/// true. If a game object comes back, its UnitMovementView is interrupted.
		/// </summary>
		public override IEnumerator Undo(IPlayerCommandResult result)
		{
			var commandResult = (CreateUnitCommandResult)result;

			//first thing's first, destroy the unit
			unitGameObjectService.DestroyGameObject(commandResult.unitCreated);

			//Cancel any movement FX
			var unit = unitViewService.GetGameObject(commandResult.unitCreated, true);
			if (unit != null)
			{
				var movementView = unit.GetComponent<UnitMovementView>();
				movementView.Interrupt();
			}

			//from there, we don't need to undo any movement or renders associated with the unit, just stop them
			yield return null;
		}
	}
}
