/*
 * Carries the outcome of destroying a unit: the unit, the terrain its tile becomes, the player
 * awarded points with that player's score before and after, and a fresh extension data object. The
 * two-argument constructor leaves awardedPlayer null and both point values at 0. Only loot can be
 * changed after construction.
 */
namespace RalveZa
{
    public class DestroyUnitPlayerHelperCommandResult
    {
		public DestroyUnitPlayerHelperCommandResult(TerrainModel targetNewTerrain, UnitModel unitModel, PlayerStateModel player, int initial, int final)
		{
            this.targetNewTerrain = targetNewTerrain;

			this.unit             = unitModel;
			this.awardedPlayer    = player;
			this.initialPoints    = initial;
			this.newPoints        = final;

            this.extensionData    = new PlayerCommandResultExtensionData();
		}

		public DestroyUnitPlayerHelperCommandResult(TerrainModel targetNewTerrain, UnitModel unitModel)
		{
			this.targetNewTerrain = targetNewTerrain;

			this.unit      = unitModel;
			this.awardedPlayer = null;
            
            this.extensionData = new PlayerCommandResultExtensionData();
        }

		public UnitModel unit
        {
            get;
            private set;
        }

		public PlayerStateModel awardedPlayer
        {
            get;
            private set;
        }

		public int initialPoints
        {
            get;
            private set;
        }

		public int newPoints
        {
            get;
            private set;
        }


		public TerrainModel targetNewTerrain
		{
			get;
			private set;
		}

        /// <summary>
        /// Neither constructor sets loot, so it stays null until a caller assigns it.
        /// </summary>
        public LootModel loot
        {
            get;
            set;
        }

        public PlayerCommandResultExtensionData extensionData { get; private set; }
    }
}
