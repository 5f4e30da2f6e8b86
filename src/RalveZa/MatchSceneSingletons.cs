
/*
 * Bundles the match players and the grid service, both set by property injection.
 */
namespace RalveZa
{
    public class MatchSceneSingletons
    {
        [Inject]
        public IMatchPlayers matchPlayers { get; set; }

        [Inject]
        public IMatchGridService gridService { get; set; }
    }
}
