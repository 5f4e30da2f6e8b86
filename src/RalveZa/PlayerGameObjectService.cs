/*
 * Creates an empty object for each player state model under the players container and attaches a
 * PlayerView linked to that player's HUD container. The object is named with the player id and the
 * player's index in the current match. The coroutine completes without yielding.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
  public class PlayerGameObjectService : GameObjectService <PlayerStateModel>
  {
    [SerializeField]
    private Transform m_playersContainer;

    [Inject]
    public IMatchHudService matchHudService { get; set; }

    [Inject]
    public ICurrentMatchService currentMatchService { get; set; }

    [Inject]
    public IMatchPlayers matchPlayers { get; set; }

    [Inject]
    public IUserModel userModel { get; set; }

    public override IEnumerator CreateNewGameObject(CreateGameObjectRequest <PlayerStateModel> request)
    {
      MatchModel currentMatchModel = currentMatchService.currentMatch;
      int playerIndex = currentMatchModel.players.GetPlayerIndex(request.modelInstance.id);

      // The temporary name built from the model is replaced just below.
      GameObject playerGO = AddGameObject(request.modelInstance,
                                          new GameObject("New" + request.modelInstance));

      // Example: a player with id abc at index 1 is named abc (Player1).
      playerGO.name = string.Format("{0} (Player{1})", request.modelInstance.id, playerIndex);
      playerGO.transform.parent = m_playersContainer;
      playerGO.transform.localPosition = Vector3.zero;

      request.createdGameObject = playerGO;

      PlayerView playerView = playerGO.AddComponent <PlayerView>();

      HudPlayerContainerView hudPlayerContainerView = matchHudService.hudView.GetPlayerContainerView(request.modelInstance);

      playerView.Init(hudPlayerContainerView);

      yield break;
    }
  }
}
