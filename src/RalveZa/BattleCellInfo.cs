/*
 * Plain data for one battle list cell: its kind, both players' point strings, map, match, opponent
 * and timing values, and archive flags.
 */
namespace RalveZa
{
    public class BattleCellInfo
    {
        public BattleCellType cellType;

        public string yourPoints;
        public string opponentPoints;

        public string mapName;
        public string mapId;

        public long dateUpdated;
        /// <summary>
        /// Unlike the other string fields, matchId starts as an empty string rather than null.
        /// </summary>
        public string matchId = string.Empty;
        public PlayerVO opponent;
        public long nudgeTimeLeft;

        // archived
        public bool isCompleted;
        public bool isArchived;
        public bool isWinner;

        public BattleCellInfo(BattleCellType cellType)
        {
            this.cellType = cellType;
        }
    }
}
