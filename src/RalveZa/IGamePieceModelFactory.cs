/*
 * Game-piece model factory over a match state, indexed by integer uid with a current uid counter.
 */
namespace RalveZa
{
	public interface IGamePieceModelFactory<T> where T : GamePieceModel
	{
		void Init(MatchStateModel match);
		void CleanUp();
		void DecrementUID();
		void ClearEntry(int uid);
		T GetModel(int uid);
		T this[int uid] { get; }
		int currentUid { get; }
	}
}
