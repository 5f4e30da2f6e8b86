/*
 * Turns each match record into a battle cell description for the battles list, filling scores,
 * opponent, dates, winner, completion, archive and map fields from the injected services and map
 * data. The base data source calls TransformInputToOutputData whenever data is set or appended,
 * and builds one cell view per resulting entry at the same index.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RalveZa
{
    public class BattlesListViewDataSource : DefaultListViewDataSource<MatchVO, BattleCellInfo, BattleCellView>
    {
        [Inject]
        public IMatchService matchService { get; set; }

        [Inject]
        public IMapDataProvider mapData { get; set; }

        [Inject]
        public IServerTimeService serverTimerService { get; set; }

        [Inject]
        public IFriendsService friendsService { get; set; }

        public override List<BattleCellInfo> TransformInputToOutputData(List<MatchVO> input)
        {
            List<BattleCellInfo> outputList = new List<BattleCellInfo>();

            foreach (MatchVO match in input)
            {
                BattleCellInfo info = new BattleCellInfo(BattleCellType.BattleCellDefault);
                info.yourPoints = matchService.YourPoints(match);
                info.opponentPoints = matchService.OpponentPoints(match);
                info.dateUpdated = match.date_updated;
                info.opponent = matchService.Opponent(match);
                // The checks run in order, so an unknown opponent shows the matchmaking cell even
                // for a PvP match.
                if (!matchService.IsOpponentKnown(match))
                {
                    info.cellType = BattleCellType.BattleCellMatchmaking;
                }
                else if(match.match_type != MatchType.PVP.id)
                {
                    info.cellType = BattleCellType.BattleCellAI;
                }
                else
                {
                    // A known PvP opponent gets the friends cell only when their id is a friend;
                    // otherwise the AI cell type is used, the same as for non-PvP matches.
                    info.cellType = friendsService.IsFriend(info.opponent.id) ? BattleCellType.BattleCellFriends : BattleCellType.BattleCellAI;
                }
                info.matchId = match.match_id;
                info.isWinner = matchService.IsCurrentUserWinner(match);
                // Remaining nudge time is the match's nudge_timer minus the current server time,
                // so it goes negative once that moment has passed.
                info.nudgeTimeLeft = match.nudge_timer - serverTimerService.GetServerTimeSinceEpoch();
                info.isCompleted = matchService.IsMatchCompleted(match);
                info.isArchived = matchService.IsMatchArchived(match);
                // The map data must hold an entry for every match's map_id, since its name is read
                // directly.
                info.mapName = mapData[match.map_id].name;
                info.mapId = match.map_id;

                outputList.Add(info);
            }

            return outputList;
        }
    }
}
