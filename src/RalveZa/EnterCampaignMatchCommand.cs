using strange.extensions.command.impl;

namespace RalveZa
{
    /// <summary>
    /// Plays the campaign mission chosen on the sector map: a mission match is created on the server
    /// and loaded as the current match.
    /// </summary>
    public class EnterCampaignMatchCommand : Command
    {
        [Inject]
        public string paramMissionId { get; set; }
        [Inject]
        public IMatchService matchService { get; set; }

        public override void Execute()
        {
            matchService.CreateMissionMatch(paramMissionId);
        }
    }
}
