/*
 * Shared result data: the acting unit, its path, starting tile and a deploy flag.
 */
namespace RalveZa
{
	public class MoveOrActCommandResult : BasePlayerCommandResult
	{
		public UnitModel unit;
		public TileModelCollection path;
		public TileModel initialLocation;
		public bool isDeploy;
	}
}
