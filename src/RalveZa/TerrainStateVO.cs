/*
 * Runtime state of a terrain tile: identity, position, owner, current capture HP and missile ammo,
 * and the state of the building unit on it.
 */
namespace RalveZa
{
	public class TerrainStateVO {
		public int uid;

        public string id;

        public int x;

        public int y;

		public int owner;

		public int captureHPCurrent;

		public int missileAmmoCurrent;

		public UnitStateVO unitBuildingState;

        public override string ToString()
        {
            // For example, id "a", uid 5 at (2,3) prints as "[a:5 @2,3]".
            return string.Concat("[", id, ":", uid, " @", x, ",", y, "]");
        }
    }
}
