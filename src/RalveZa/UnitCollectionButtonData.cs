/*
 * Holds the values one unit collection button displays, as public fields. A parameterless
 * constructor lets callers fill the fields directly, and a copy constructor duplicates an existing
 * set.
 */
namespace RalveZa
{
    /// <summary>
    /// State shown by one unit collection button.
    /// </summary>
    public class UnitCollectionButtonData
    {
        public EntityUpgrade entityUpgrade;
        public bool isLocked;
        public bool isNew;
        public bool isEquipped;
        public bool isInShop;
        public UpgradeAvailabityStatus upgradeAvailability;
        /// <summary>
        /// The selection view compares this with the required count. With 3 owned and 3 required,
        /// and the unit not at max level, its info button reads "UPGRADE".
        /// </summary>
        public int numberOfUnitSkinsOwned;
        public int numberOfUnitSkinsRequiredForNextUpgrade;
        public UnitCollectionType collectionType;
        public bool alreadyInUse;
        public RarityVO rarityColors;
        public long tier;

		/// <summary>
		/// Leaves every field at its default value for the caller to set.
		/// </summary>
		public UnitCollectionButtonData ()
		{
		}

        /*Copy constructor*/
        public UnitCollectionButtonData(UnitCollectionButtonData copyData) {
            // Each of the twelve fields is assigned once. A field added to the class must also be
            // copied here, or copies will hold its default.
            this.entityUpgrade = copyData.entityUpgrade;
            this.isLocked = copyData.isLocked;
            this.isNew = copyData.isNew;
            this.isInShop = copyData.isInShop;
            this.isEquipped = copyData.isEquipped;
            this.upgradeAvailability = copyData.upgradeAvailability;
            this.numberOfUnitSkinsOwned = copyData.numberOfUnitSkinsOwned;
            this.numberOfUnitSkinsRequiredForNextUpgrade = copyData.numberOfUnitSkinsRequiredForNextUpgrade;
            this.collectionType = copyData.collectionType;
            this.alreadyInUse = copyData.alreadyInUse;
            this.rarityColors = copyData.rarityColors;
            this.tier = copyData.tier;
        }
    }
}
