/*
 * Declares the typed event channels that match code uses to talk to other match code, plus the
 * small payload classes some of them carry. Each channel derives from the Strange IoC Signal type,
 * and its type arguments fix the values passed, in order, whenever the signal is dispatched.
 * Payload classes such as ExitMatchSignalParams, StartNewTurnSignalParams,
 * LootCollectedSignalParams, SetDamageExchangeSignalParams and ResultsScreenParams bundle values
 * too many or too varied for plain type arguments. No signal here holds state; dispatch order and
 * listeners are set up by the code that binds and dispatches them.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using RalveZa;
using strange.extensions.promise.impl;
using System;
namespace RalveZa
{
    // !!!DON'T DELETE!!! BalanceUpdateModel related
	public class UpdateBalanceFromServerSignal : Signal {}


    // !!!DON'T DELETE!!! Accelerator Boost
    public class UpdateAcceleratorSignal : Signal { }
    /// <summary>
    /// Like UpdateAcceleratorSignal, these boost signals carry no payload, so listeners learn only
    /// that the event happened and must read any details from elsewhere.
    /// </summary>
    public class UpdateBoostTimerSignal : Signal { }
    public class SetBoostToWaitingStatusSignal : Signal { }
    // !!! DON'T DELETE!!!

    // !!!DON'T DELETE!!! Store related
    public class PurchaseSignal : Signal<PurchaseEntryData> { }
    // !!!DON'T DELETE!!!

    public class UpdateSensoLightingSignal : Signal<int> { }

	/// <summary>
	/// The input signals from here on pass the InputDetectable that received the input as their
	/// first or only argument, so one listener can serve many input targets.
	/// </summary>
	public class InputClickSignal : Signal<InputDetectable> { }
	public class InputDeselectSignal : Signal<InputDetectable> { }
	public class InputDoubleClickSignal : Signal<InputDetectable> { }
	public class InputDownSignal : Signal<InputDetectable> { }
	/// <summary>
	/// Besides the dragged InputDetectable, a drag dispatch also passes a Vector2.
	/// </summary>
	public class InputDragSignal : Signal<InputDetectable, Vector2> { }
	public class InputDragStartedSignal : Signal<InputDetectable> { }
	public class InputDragEndedSignal : Signal<InputDetectable> { }
	/// <summary>
	/// A drop passes the InputDetectable together with a GameObject, and text and key input pass a
	/// string or a KeyCode the same way.
	/// </summary>
	public class InputDropSignal : Signal<InputDetectable, GameObject> { }
	public class InputFilterStatusSignal : Signal<bool> { }
	public class InputKeySignal : Signal<InputDetectable, KeyCode> { }
	public class InputReleaseSignal : Signal<InputDetectable> { }
	public class InputSelectSignal : Signal<InputDetectable> { }
	public class InputTextSignal : Signal<InputDetectable, string> { }
	public class InputUpSignal : Signal<InputDetectable> { }

    /// <summary>
    /// Generated and executed AI commands share one payload type, so a listener can follow the same
    /// IPlayerCommand instance from generation to execution.
    /// </summary>
    public class AICommandGeneratedSignal : Signal<IPlayerCommand> { }
    public class AICommandExecutedSignal : Signal<IPlayerCommand> { }
	public class AllUnitsMovedSignal : Signal<PlayerStateModel, bool> { }
	public class SetAuraTilesVisibleSignal : Signal<UnitModel, bool> { }

	public class BattleFlowPlayerTurnStateEnteredSignal : Signal { }
	public class ClickedOutsidePlayAreaSignal : Signal { }
	public class DeployLoadoutMatchSignal : Signal<UnitDeckVO> { }
	public class EndTurnSignal : Signal { }
	public class BuildingCapturedSignal : Signal<UnitModel, BuildingModel> { }
	public class BuildingDestroyedSignal : Signal<BuildingModel> { }
	public class SetUnitToInactiveSignal : Signal<UnitModel> { }
	/// <summary>
	/// Dispatched with two UnitModel arguments and an int, in that order; any listener must take
	/// its arguments in this same order.
	/// </summary>
	public class UnitAttackedUnitSignal : Signal<UnitModel, UnitModel, int> { }
	/// <summary>
	/// Carries only two ints and no unit reference, so listeners get no model from the dispatch
	/// itself.
	/// </summary>
	public class UnitDamagedSignal : Signal<int,int> { }
    public class UnitDestroyedSignal : Signal<UnitModel> { }
	public class UnitKilledUnitSignal : Signal<UnitModel, PlayerStateModel> { }

	public class DisableEntitySelectionSignal : Signal { }
	public class EnableEntitySelectionControllerSignal : Signal<PlayerStateModel> { }
	public class EntitySelectionDisabled : Signal { }
	public class EntitySelectionEnabled : Signal { }

	public class RestartTurnSignal : Signal { }
	public class ExitMatchSignal : Signal<ExitMatchSignalParams> { }
    /// <summary>
    /// Immutable once built, because every property has a private setter. Each constructor leaves
    /// one of exitMatchReason and nextMatch unset.
    /// </summary>
    public class ExitMatchSignalParams
    {
        /// <summary>
        /// Leaves nextMatch null. Both lists default to null when omitted, so consumers must handle
        /// null rather than empty lists.
        /// </summary>
        public ExitMatchSignalParams(ExitMatchReason exitMatchReason, List<ItemVO> balanceUpdate = null, List<ItemVO> inventoryItems = null)
        {
            this.exitMatchReason = exitMatchReason;
            this.balanceUpdate = balanceUpdate;
            this.inventoryItems = inventoryItems;

        }

        /// <summary>
        /// Leaves exitMatchReason at its type's default value, so that property alone does not show
        /// that this constructor was used.
        /// </summary>
        public ExitMatchSignalParams(MatchVO nextMatch, List<ItemVO> balanceUpdate = null, List<ItemVO> inventoryItems = null)
        {
            this.nextMatch = nextMatch;
            this.balanceUpdate = balanceUpdate;
            this.inventoryItems = inventoryItems;
        }
        public ExitMatchReason exitMatchReason { get; private set; }
        public MatchVO nextMatch { get; private set; }

        /// <summary>
        /// The list references are stored as passed, so later changes to those lists by the caller
        /// show through these properties.
        /// </summary>
        public List<ItemVO> balanceUpdate { get; private set; }
        public List<ItemVO> inventoryItems { get; private set; }

    }
    
	public class CancelMatchmakingSignal : Signal<EnumCancelMatchmakingRequester> { }
	public class FundsGeneratedSignal : Signal<FundsGeneratorCommandResult> { }
	public class HQKilledVisualSignal : Signal<UnitModel, IPlayerCommandResult> { }

	public class InitMatchMapSignal : Signal<MatchModel> { }
	public class InitMatchSceneBeginSignal : Signal<MatchModel> { }
	public class InitMatchSceneCompleteSignal : Signal<MatchModel> { }
	public class InitMatchStateBeginSignal : Signal<MatchModel> { }
	public class InitMatchStateCompleteSignal : Signal<MatchStateModel> { }
	public class LoadCurrentMatchSignal : Signal<MatchVO> { }
	public class LoadMatchSceneBeginSignal : Signal<MatchVO> { }
    public class StartNewTurnSequenceBeginSignal : Signal { }
    public class StartNewTurnSequenceCompleteSignal : Signal { }

	public class StartNewTurnSignal : Signal<StartNewTurnSignalParams> { }
	/// <summary>
	/// Read-only bundle for StartNewTurnSignal; the three values are fixed at construction and
	/// cannot be changed by listeners.
	/// </summary>
	public class StartNewTurnSignalParams
	{
		public StartNewTurnSignalParams(bool showConfirmDialog, bool matchJustLoaded, MatchModel match)
		{
			this.showConfirmDialog = showConfirmDialog;
			this.matchJustLoaded = matchJustLoaded;
			this.match = match;
		}

		public bool showConfirmDialog { get; private set; }
		public MatchModel match { get; private set; }
		public bool matchJustLoaded { get; private set; }
	}
    
    public class TransitionToMatchGameplaySignal : Signal { }
	/// <summary>
	/// Passes a float, a bool and a Strange Promise; this is the only signal in the file whose
	/// payload includes a Promise.
	/// </summary>
	public class TransitionToNewTurnSignal: Signal<float, bool, Promise> { }

	/// <summary>
	/// Unlike the read-only parameter classes above, this one has public mutable fields, so any
	/// listener that receives it can change what later listeners see.
	/// </summary>
	public class LootCollectedSignalParams
	{
		public PlayerStateModel collectedByPlayer;
		public Point2 lootPosition;
		public int initialFunds;
		public int finalFunds;
		/// <summary>
		/// Leaves every field at its default: null player, default position and zero funds, for
		/// callers that fill the fields by hand.
		/// </summary>
		public LootCollectedSignalParams(){
		}
		/// <summary>
		/// Copies player and fund values from the result and takes the position from the collected
		/// loot's current tile. A null result, collectedLoot or currentTile throws here rather than
		/// producing an empty payload.
		/// </summary>
		public LootCollectedSignalParams( LootComponentResult result){
			this.collectedByPlayer = result.collectedByPlayer;
			this.initialFunds = result.initialFunds;
			this.finalFunds = result.finalFunds;
			lootPosition = result.collectedLoot.currentTile.position;
		}
	}
	public class LootCollectedSignal : Signal<LootCollectedSignalParams> { }

	public class LootHighlightedSignal : Signal<bool> { }
	public class LootInitializingSignal : Signal<bool> { }

	public class SetDamageExchangeSignal : Signal<SetDamageExchangeSignalParams> { }
	public class ShowUnitDamageExchangeSignal : Signal<SetDamageExchangeSignalParams> { }
	public class HideUnitDamageExchangeSignal : Signal { }
    
	/// <summary>
	/// Shared by the set, show and hide damage exchange signals. The optional argument gives
	/// showPanel; everything else is filled through public fields after construction.
	/// </summary>
	public class SetDamageExchangeSignalParams {
		public SetDamageExchangeSignalParams(bool showPanel = false) {this.showPanel = showPanel;}
		public UnitModel attackerUnit;
		public AttackComponentModel attackModelForAttackAgainstAttacker;

		public int damageToAttacker;
        public int armorDamageToAttacker;
		public bool isAttackEffective;
		public int attackerObjectPoints;

		/// <summary>
		/// Recomputed from the unit's live hp on every read, clamped at zero. With hp 7 and
		/// damageToAttacker 10 it gives 0; with damageToAttacker 3 it gives 4. attackerUnit must be
		/// set before reading.
		/// </summary>
		public int newAttackerHp {get {return Mathf.Max(0,attackerUnit.hp - damageToAttacker);}}
		/// <summary>
		/// Damage limited to what the unit can lose: with hp 7 and damage 10 this gives 7 - 0 = 7,
		/// with damage 3 it gives 3. If the unit's hp has already been lowered when this is read,
		/// both values change, so read them before applying damage.
		/// </summary>
		public int finalDamageDealtToAttacker {get {return attackerUnit.hp - newAttackerHp;}}

		public UnitModel defenderUnit;
		public AttackComponentModel attackModelForAttackAgainstDefender;
		public int damageToDefender;
        /// <summary>
        /// Armor damage values are stored separately and play no part in the hp calculations below.
        /// </summary>
        public int armorDamageToDefender;
		public bool isCounterAttackEffective;
		public int targetObjectPoints;
		public bool showPanel;

		/// <summary>
		/// Same clamped calculation as for the attacker, using defenderUnit.hp and
		/// damageToDefender; defenderUnit must be set before reading.
		/// </summary>
		public int newDefenderHp {get {return Mathf.Max(0,defenderUnit.hp - damageToDefender);}}
		public int finalDamageDealtToDefender {get {return defenderUnit.hp - newDefenderHp;}}
	}

	public class DismissPauseMenuSignal : Signal { }
	public class TogglePauseMenuSignal : Signal { }
	/// <summary>
	/// The dispatcher passes an Action along with the close request.
	/// </summary>
	public class ClosePauseMenuDialogSignal : Signal<Action> { }

	public class LocalPlayerTurnStartedSignal : Signal { }
	public class PlayLocalPlayerTurnStartedUnitEffectSignal : Signal<bool> { }
	/// <summary>
	/// The update and preview funds signals share the same payload shape, a player and two ints, so
	/// listeners can handle both with the same argument order.
	/// </summary>
	public class HudUpdatePlayerFundsSignal : Signal<PlayerStateModel, int, int> { }
	public class HudPreviewPlayerFundsSignal : Signal<PlayerStateModel, int, int> { }
	public class HudSetPlayerScoreBarShutterStateSignal : Signal<PlayerStateModel, bool> { }
	public class HudSetBrickExitAnimation : Signal<BrickAnimID> { }
    
    
	public class HudTogglePointsPreviewSignal : Signal<bool> { }
	public class HudToggleObjectiveDescriptionSignal : Signal<bool> { }
	public class HudSetObjectiveTextSignal : Signal<string,string> { }
	public class HudShowPersistentObjectiveGoalSignal : Signal { }

	public class UnitInfoPanelSignal : Signal<UnitModel, bool> { }
	public class ShowUnitInfoSignal : Signal<UnitModel> { }
	public class ShowUnitMoreInfoSignal : Signal<UnitModel> { }
	public class ShowUnitInfoLootSignal : Signal<LootModel> { }
	public class ShowUnitInfoForTileSignal : Signal<UnitModel, TileModel> { }
	public class HideUnitInfoSignal : Signal { }
	public class ShowMoreInfoBasedOnEventSignal : Signal<string> { }
	public class ShowSuperPowerInfoSignal : Signal<EntityUpgrade> { }
    
	public class HudShowLaserButtonSignal : Signal { }
	public class HudHideLaserButtonSignal : Signal { }
	public class HudLaserButtonClickedSignal : Signal { }
	public class HudUpdatePlayerScoreSignal : Signal<PlayerStateModel, int, int> { }
	public class HudDepletePowerBarSignal : Signal<PlayerStateModel, int> { }
	public class HudEndTurnLaserActivatedSignal : Signal<PlayerStateModel, int> { }
	public class HudMatchSettingsDisabledSignal : Signal<bool> { }
    
	public class EndTurnButtonPressedSignal : Signal { }
	public class EndTurnButtonSetLockedSignal : Signal<bool> { }
	public class PresentMatchHudSignal : Signal { }
	public class SetCinematicModeSignal : Signal<bool> { }
    
	public class SetEndTurnButtonActiveSignal : Signal<bool> { }
	public class SetHudVisibleStateSignal : Signal<bool> { }
	public class HudEnabledStateChangeSignal : Signal<bool> { }
	public class SetHudVisibilityStateSignal : Signal<MatchHudVisibilityState> { }
	public class SetMatchCameraLockedSignal : Signal<bool> { }
	public class SetPauseButtonVisibilitySignal : Signal<bool> { }
	public class SetPlayerControlsSuspendedSignal : Signal<bool> { }
	public class SetPlayerControlsVisibilitySignal : Signal<bool> { }
	/// <summary>
	/// Besides the action and a string, the dispatcher passes an Action&lt;IMatchAction,bool&gt;
	/// for the receiver to call back; the cancel signal below passes the same callback type without
	/// the string.
	/// </summary>
	public class SetSuperPowerButtonSignal : Signal<IMatchAction, string, Action<IMatchAction,bool>> { }
	public class SetSuperPowerCancelSignal : Signal<IMatchAction, Action<IMatchAction,bool>> { }
	public class SuperPowerWasCancelledSignal : Signal { }
	public class SetUnitDestroyedCelebrationOnOffSignal : Signal<bool> { }
	public class ShowArrowOnTileSignal : Signal<TileModel, string> { }
	public class ShowArrowOnUnitSignal : Signal<UnitModel, string> { }
	public class ShowChatWindowSignal : Signal { }
	public class HideChatWindowSignal : Signal { }
	public class SetChatButtonState : Signal<bool> { }
	public class ShowOpponentChatSignal : Signal<string> { }
	public class ShowResultsScreenSignal : Signal<ResultsScreenParams> { }
	public class ExitResultsScreenButtonSignal : Signal { }

	/// <summary>
	/// Public fields are set by the constructor but stay writable afterwards. winnerId and
	/// gameOverState default to null when not given.
	/// </summary>
	public class ResultsScreenParams
	{
		public MatchModel match;
		public List<ItemVO> balanceUpdate;
		public List<ItemVO> inventoryItems ;
		public string winnerId;
		public string gameOverState;

		/// <summary>
		/// The balance and inventory lists have no default and are stored by reference as passed.
		/// </summary>
		public ResultsScreenParams(MatchModel match, List<ItemVO> balanceUpdate, List<ItemVO> inventoryItems, string winnerId = null, string gameOverState = null)
		{
			this.match = match;
			this.balanceUpdate = balanceUpdate;
			this.inventoryItems = inventoryItems;
			this.winnerId = winnerId;
			this.gameOverState = gameOverState;
		}
	}

	public class ShowUnitEmoteSignal : Signal<UnitModel,EmoteComponentModel> { }
	public class ToggleUnitPointsPreviewSignal : Signal<bool> { }
	public class UpdateMovementPathSignal : Signal<TileModelCollection> { }
	public class UpdateMovementConfirmIndicatorSignal : Signal<Point2, bool> { }
	public class ClearMovementPathSignal : Signal { }
	/// <summary>
	/// Passes the player, a string and a bool together, so one dispatch covers one objective update
	/// for one player.
	/// </summary>
	public class ObjectiveProgressUpdatedSignal : Signal<PlayerStateModel, string, bool> { }
	
	public class PlayReplayAgainSignal : Signal { }
	public class AllPlaybackCommandsCompleteSignal : Signal { }
	public class NonPlayerControllerEndedSignal : Signal { }
	public class NonPlayerControllerStartedSignal : Signal { }
	public class ReadyToStartNewTurnSignal : Signal { }
	public class PlayerPreviewingActionSignal : Signal { }
	public class PlayerConfirmedActionSignal : Signal { }
	public class PlayerCanceledActionSignal : Signal { }
	public class PlayerTurnEndedSignal : Signal<PlayerStateModel> { }
	public class PlayerTurnEndedOnEnterSignal : Signal<PlayerStateModel> { }

	public class RunMatchStartSequenceSignal : Signal { }
	public class SetDaySignal : Signal<int> { }
	public class SetGridTileVisibilitySignal : Signal<bool> { }
	public class SetUnitReadyStateSignal : Signal<UnitModel, bool> { }
	public class ShowMoreInfoUnitSignal : Signal { }
	public class ShowMoreInfoTerrainSignal : Signal { }
	public class HideMoreInfoSignal : Signal { }
	public class SetUnitMoreInfoSignal : Signal<UnitModel> { }
	public class SetTerrainMoreInfoSignal : Signal<TerrainModel> { }

	/// <summary>
	/// Unlike the other replay signals here, this one carries a MatchStateVO.
	/// </summary>
	public class SkipReplaySignal : Signal<MatchStateVO> { }
	public class SuperPowerActivatedSignal : Signal<string> { }
	public class SuperPowerActivatedInfoSignal : Signal<string,int> { }
	public class SuperPowerActivateIndicatorSignal : Signal<string> { }
	public class SuperPowerDeactivateIndicatorSignal : Signal { }
	public class SuperPowerNumChargesChangedSignal : Signal<string,int> { }
	public class SurrenderMatchSignal : Signal { }
	public class TierPromotionSignal : Signal<int> { }
	public class HudTileSelectedHackSetSignal : Signal<bool> { }
	public class TileSelectedSignal : Signal<TileModel> { }
	public class PlayerSelectedTileSignal : Signal<TileModel> { }
	/// <summary>
	/// Enemy selection and long taps pass a TileModel and a bool, while plain selection passes only
	/// the TileModel.
	/// </summary>
	public class EnemyPlayerSelectedTileSignal : Signal<TileModel, bool> { }
	public class TileLongTappedSignal : Signal<TileModel, bool> { }
	public class PlayerLongTappedTileSignal : Signal<TileModel, bool> { }
	public class TileDraggedOntoSignal : Signal<TileModel> { }
	public class PlayerDraggedOntoTileSignal : Signal<TileModel> { }
	public class VisualUnitSelectedSignal : Signal<TileModel> { }
	public class VisualUnitTileActionSignal : Signal<TileModel> { }
	public class VisualTileSelectedSignal : Signal<TileModel> { }
	public class HideUnitActionsSignal : Signal { }
	public class RepositionUnitActionsSignal : Signal<Point2> { }
	public class SetHighlightUnitActionSignal : Signal<IMatchAction,bool> { }
	/// <summary>
	/// Passes a list of UnitModel and a list of strings as separate arguments; any pairing between
	/// them is up to the dispatcher and listeners.
	/// </summary>
	public class ShowFactoryActionsSignal : Signal<List<UnitModel>,List<string>> { }
	public class HideFactoryActionsSignal : Signal<bool> { }
    public class DeselectFactoryActions : Signal<bool> { }
    public class UnitDeployedInfoSignal : Signal<string> { }
	public class OpenFactoryActionsViewSignal_OLD : Signal { }
	/// <summary>
	/// Three bools are passed positionally, so dispatcher and listeners must agree on their order.
	/// </summary>
	public class SetFactoryActionVisibilitySignal : Signal<bool, bool, bool> { }
	public class SetFactoryEnemyTurnSignal : Signal<bool> { }
	public class ShowInfoUnitActionSignal : Signal<IMatchAction,bool> { }
	public class ShowUnitActionsSignal : Signal<MatchActionCollection> { }
	public class ShowAllUnitActionsSignal : Signal<UnitModel> { }
	public class ShowUnitTraitsSignal : Signal<UnitModel> { }
	public class UnitActionListItemClickedSignal : Signal<IMatchAction> { }
	public class UnitActionSelectedSignal : Signal<IMatchAction> { }
	/// <summary>
	/// Passes the player, the unit and two ints in this order.
	/// </summary>
	public class UnitKilledPointsAwardedSignal : Signal<PlayerStateModel, UnitModel, int, int> { }
	/// <summary>
	/// The payload type is an enum nested in BackButtonClickedCommand, so this signal depends on
	/// that command class.
	/// </summary>
	public class BackButtonClickedSignal : Signal<BackButtonClickedCommand.EBackButtonType> { }
    
}
