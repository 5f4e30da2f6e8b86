using UnityEngine;

namespace RalveZa
{
		/// <summary>
		/// A game mode hosted by a GameModeManager.
		/// </summary>
		public interface IGameMode
		{
				/// <summary>
				/// Init with the specified gameModeManager.
				/// </summary>
				/// <param name="gameModeManager">Game mode manager.</param>
			bool Init(GameModeManager gameModeManager);

				/// <summary>
				/// Called when removed from the game mode manager
				/// </summary>
				void OnRemove();
			
				/// <summary>
				/// Gets the type of the game mode.
				/// </summary>
				/// <returns>The game mode type.</returns>
				GameModeTypeEnum GetGameModeType();
		}
}
