using System.Collections.Generic;
using strange.extensions.injector.api;

namespace RalveZa
{
	/// <summary>
	/// Holds the running game modes, at most one a type. A mode comes from the IGameMode bound
	/// under its type's name, and is initialized with this manager.
	/// </summary>
	public class GameModeManager : IGameModeManager
	{
		[Inject]
		public IInjectionBinder injectionBinder { get; set; }

		private readonly Dictionary<GameModeTypeEnum, IGameMode> gameModes = new Dictionary<GameModeTypeEnum, IGameMode>();

		public IGameMode CreateGameMode(GameModeTypeEnum type)
		{
			IGameMode gameMode;
			if (gameModes.TryGetValue(type, out gameMode))
			{
				return gameMode;
			}
			if (injectionBinder.GetBinding<IGameMode>(type) == null)
			{
				Logger.Warn("No game mode is bound for " + type);
				return null;
			}
			gameMode = injectionBinder.GetInstance<IGameMode>(type);
			if (!gameMode.Init(this))
			{
				Logger.Warn("Game mode " + type + " did not start");
				return null;
			}
			gameModes.Add(type, gameMode);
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
