/*
 * Component hooks, each returning a ComponentResult, named for a point in a player command: after
 * attack or move, turn end or start, create, load, either side of an unload, and death.
 */
namespace RalveZa
{
	public interface ICommandComponentModel
	{
		ComponentResult OnPostAttack(AttackUnitPlayerCommand command, AttackUnitCommandResult result);
		ComponentResult OnPostMovePreAttack(AttackUnitPlayerCommand command);
		ComponentResult OnPostMove(WaitUnitPlayerCommand command);
		ComponentResult OnPreEndTurn(EndTurnPlayerCommand command);
		ComponentResult OnPostNewTurn(StartNewTurnPlayerCommand command);
		ComponentResult OnPostCreate(CreateUnitPlayerCommand command);
		ComponentResult OnPostLoad(LoadUnitPlayerCommand command);
		ComponentResult OnPostUnloadTarget(UnloadUnitPlayerCommand command);
		ComponentResult OnPostUnloadSource(UnloadUnitPlayerCommand command);
		ComponentResult OnDeath();
	}
}
