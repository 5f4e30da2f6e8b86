/*
 * Init binds a match; Execute handles a destroyed unit, optionally as a preview.
 */
namespace RalveZa
{
	public interface IDestroyUnitHelperService
	{
		void Init(MatchModel match);
		DestroyUnitPlayerHelperCommandResult Execute(PlayerStateModel awardedPlayer, UnitModel destroyedUnit, IPlayerCommandResult cmdResult, bool isPreview);
	}
}
