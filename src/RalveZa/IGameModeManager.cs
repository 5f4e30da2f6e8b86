/*
 * Game mode kinds, and a manager that creates, removes, checks and fetches a mode by its kind.
 */
using UnityEngine;

namespace RalveZa
{
		public enum GameModeTypeEnum
		{
				Tutorial,
				FtueMission1,
				FtueMission2,
				HTOGameMode,
				Unknown,
		}
	
		public interface IGameModeManager {
				IGameMode CreateGameMode(GameModeTypeEnum type);
				void RemoveGameMode(GameModeTypeEnum type);
				bool GameModeExists(GameModeTypeEnum type);
				IGameMode GetGameMode(GameModeTypeEnum type);
		}
}
