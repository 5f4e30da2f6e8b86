using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// Holds the running game modes, at most one a type. No game mode class stands in the files, so
	/// a mode asked for is only reported missing.
	/// </summary>
	public class GameModeManager : IGameModeManager
	{
		private readonly Dictionary<GameModeTypeEnum, IGameMode> gameModes = new Dictionary<GameModeTypeEnum, IGameMode>();

		public IGameMode CreateGameMode(GameModeTypeEnum type)
		{
			IGameMode gameMode;
			if (!gameModes.TryGetValue(type, out gameMode))
			{
				Logger.Warn("No game mode of type " + type);
			}
			return gameMode;
		}

		public void RemoveGameMode(GameModeTypeEnum type)
		{
			IGameMode gameMode;
			if (gameModes.TryGetValue(type, out gameMode))
			{
				gameModes.Remove(type);
				gameMode.OnRemove();
			}
		}

		public bool GameModeExists(GameModeTypeEnum type)
		{
			return gameModes.ContainsKey(type);
		}

		public IGameMode GetGameMode(GameModeTypeEnum type)
		{
			IGameMode gameMode;
			gameModes.TryGetValue(type, out gameMode);
			return gameMode;
		}
	}
}
