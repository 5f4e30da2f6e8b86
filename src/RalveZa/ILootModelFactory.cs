/*
 * Builds LootModels from LootStateVOs, with Init taking a match state.
 */
namespace RalveZa
{
	public interface ILootModelFactory
	{
		void Init(MatchStateModel matchState);
		LootModel CreateLootModel(LootStateVO lootState);
		void CleanUp();
	}
}
