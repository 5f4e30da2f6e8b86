/*
 * Creates a unit by handing itself to the unit factory, keeping the returned result so Undo can
 * pass it back to the factory's UndoCreate. Init prepares an ordinary creation.
 * HackyInitWithOverrides sets up a trigger deployment with an overridden player index, unit uid,
 * initial health and facing tile.
 */
namespace RalveZa
{

	public class CreateUnitPlayerCommand : BasePlayerCommand
	{
		public CreateUnitCommandResult commandResult;
		public bool deployedFromTrigger;
		public bool ignoreCost;
		public bool setInactiveOnCreate;
		/// <summary>
		/// Both override fields start at -1, and only HackyInitWithOverrides assigns them.
		/// </summary>
		public int playerIndexOverride = -1;
		public int unitUidOverride = -1;

		[Inject]
		public IUnitModelFactory unitModelFactory { get; set; }
		
		[Inject]
		public UnitFinishedAllMovesSignal unitFinishedAllMovesSignal { get; set; }

		public string unitVoId { get; protected set; }

		public string unitSkinId { get; protected set; }

		public int tileSelectedUid { get; protected set; }

		public bool isNewlyDeploying { get; protected set; }

		public bool createAsInvisible { get; set; }

		public bool executeRemote { get; protected set; }

		public int initialHealth { get; protected set; }

		public int facingTileUid { get; protected set; }

		public int createdUnitUid { get; set; }

		public override IPlayerCommandResult Execute(MatchModel match)
		{
			commandResult = unitModelFactory.CreateUnit(match, this);
			return commandResult;
		}

		/// <summary>
		/// Undo depends on commandResult having been set by an earlier Execute on this same
		/// instance.
		/// </summary>
		public override IPlayerCommandResult Undo(MatchModel match)
		{
			return unitModelFactory.UndoCreate(match, commandResult);
		}

		public CreateUnitPlayerCommand Init(string unitId, string unitSkinId, int tileSelected, bool isNewlyDeploying = false, bool executeRemote = false, bool createAsInvisible = false)
		{
			unitVoId = unitId;
			this.unitSkinId = unitSkinId;
			tileSelectedUid = tileSelected;
			this.isNewlyDeploying = isNewlyDeploying;
			this.createAsInvisible = createAsInvisible;
			this.executeRemote = executeRemote;

			// Init resets facingTileUid to -1 but leaves initialHealth, the override fields and
			// deployedFromTrigger untouched.
			this.facingTileUid = -1;

			return this;
		}

		public CreateUnitPlayerCommand HackyInitWithOverrides(string unitId, string unitSkinId, int tileSelected, int overridePlayerIndex, int overrideUnitUid, bool executeRemote = false, int initialHealth = -1, int facingTileUid = -1)
		{
			unitVoId = unitId;
			this.unitSkinId = unitSkinId;
			tileSelectedUid = tileSelected;
			playerIndexOverride = overridePlayerIndex;
			unitUidOverride = overrideUnitUid;
			// This path always marks the unit as newly deploying, visible and deployed from a
			// trigger, whatever was set before.
			isNewlyDeploying = true;
			createAsInvisible = false;
			this.executeRemote = executeRemote;
			this.initialHealth = initialHealth;
			this.deployedFromTrigger = true;
			this.facingTileUid = facingTileUid;
			return this;
		}
	}
}
