/*
 * Unit factory that also runs unit creation for a CreateUnitPlayerCommand and its undo, and builds
 * UnitModels from a state VO, a UnitVO, an id, or an id with skin, position and owner.
 */
namespace RalveZa
{
	public interface IUnitModelFactory : IGamePieceModelFactory<UnitModel>
	{
		CreateUnitCommandResult CreateUnit(MatchModel match, CreateUnitPlayerCommand command);
        IPlayerCommandResult UndoCreate(MatchModel match, CreateUnitCommandResult commandResult);
		UnitModel CreateUnitModel(UnitStateVO unitState);
		UnitModel CreateUnitModel(string unitId, string skin, int x, int y, PlayerStateModel owner);
		UnitModel CreateUnitModel(string unitId, string skin, int x, int y, PlayerStateModel owner, int modelUid);
		UnitModel CreateUnitModel(string unitId, int modelUid = -1);
		UnitModel CreateUnitModel(UnitVO unitVo, int modelUid = -1);
	}
}
