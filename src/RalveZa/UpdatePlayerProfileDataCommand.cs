
/*
 * Refreshes player levels in a match. The local player's level is copied at once from the user
 * model into both the player and its vo. In PVP matches, a profile request is sent for every other
 * player who is real and not unknown. Each successful response with a positive target_level writes
 * that level to the player whose id matches the response.
 */
namespace RalveZa
{
    public class UpdatePlayerProfileDataCommand : strange.extensions.command.impl.Command
    {
        [Inject] public MatchModel paramMatch { get; set; }
        [Inject] public IUserModel userModel { get; set; }
        [Inject] public IPlayerProfileService playerProfileService { get; set; }
       
        public override void Execute()
        {
            foreach (PlayerModel player in paramMatch.players)
            {
                int level = -1;
                bool isLocalPlayer = userModel.id == player.id;

                if (isLocalPlayer)
                {
                    level = (int)userModel.level;

                    player.level = level;
                    player.vo.level = level;
                }
                else if (paramMatch.type.id == MatchType.PVP.id && player.IsRealPlayer && !player.IsUnknownPlayer)
                {
                    playerProfileService.RequestPlayerProfile(player.id, ProfileResponseHandler);
                }
            }
        }

        void ProfileResponseHandler(GetPlayerProfileResponseVO playerProfile, bool success)
        {
            if (success)
            {
                Logger.Debug("Opponent level is " + playerProfile.target_level);

                //Sanity check
                if (playerProfile.target_level > 0)
                {
                    // The player is found by the id in the response, so one handler serves every
                    // request sent.
                    int opponentIndex = paramMatch.players.GetPlayerIndex(playerProfile.target_turbo_user_id);

                    paramMatch.players[opponentIndex].level = playerProfile.target_level;
                    paramMatch.players[opponentIndex].vo.level = playerProfile.target_level;
                }
            }
            else
                Logger.Error("Profile fetch failed!");
        }

    }
}
