/*
 * Lets a player surrender by ticking two checkboxes. Clicks on either checkbox run the same check,
 * which ends the match once both are on. When the battle network is running this sends a surrender
 * message; otherwise it runs a local game-over command naming the user's opponent.
 */
using UnityEngine;

namespace RalveZa
{
  public class SurrenderDualCheckmarkMediator : ListenerMediator
  {
    [Inject]
    public SurrenderDualCheckmarkView view { get; set; }

    [Inject]
    public IPlayerCommandService playerCommandService {get;set;}

    [Inject]
    public ICurrentMatchService currentMatchService { get; set; }

    [Inject]
    public IUserModel userModel { get; set; }

    [Inject]
    public IBattleNetworkMessageService battleNetworkMessageService { get; set; }

    [Inject]
    public IBattleNetworkService battleNetworkService { get; set; }

    [Inject]
    public BrickSetVisibilitySignal brickSetVisibilitySignal { get; set; }

    protected override void RegisterListeners()
    {
      base.RegisterListeners();

      RegisterListener<InputDetectable>(
        view.check1InputDetectable.inputClickSignal,
        OnCheck
      );

      RegisterListener<InputDetectable>(
        view.check2InputDetectable.inputClickSignal,
        OnCheck
      );
    }


    private void OnCheck(InputDetectable input)
    {
      // Toggle states are read from UIToggle components on the click sources' game objects, not
      // from the view's checkbox fields.
      var check1 = view.check1InputDetectable.gameObject.GetComponent<UIToggle>();
      var check2 = view.check2InputDetectable.gameObject.GetComponent<UIToggle>();

      bool check1Val = check1.value;
      bool check2Val = check2.value;

      // Each click while both boxes are on repeats the surrender.
      if (check1Val && check2Val) {
        if (battleNetworkService.isRunning) {
          battleNetworkMessageService.SendSurrender();
        } else {
          var match = currentMatchService.currentMatch;

          var cmd = playerCommandService.CreatePlayerCommand<GameOverPlayerCommand>();
          var opponent = match.players.GetOpponent(userModel.id);
          cmd.Init(opponent.id, GameOverReason.PLAYER_QUIT);

          playerCommandService.Execute(cmd);
        }
      }
    }
  }
}
