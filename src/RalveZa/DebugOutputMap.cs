/*
 * Builds a plain-text snapshot of a match for debugging: an optional header, an ASCII map of the
 * grid, each player's deck, funds, buildings, units and tracked events, the current turn, and the
 * command history. Every section helper appends to one string passed by ref, and GetDebugStatus
 * calls them in a fixed order. Apart from the header, nothing is written unless the match, its map
 * and its grid all exist. A null command history or track event service only drops those parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
    public class DebugOutputMap
    {
        bool battleprocess;
        string statusHeader = string.Empty;
        List<CommandVO> commandHistory;
        MatchModel match;
        IMatchTrackEventService matchTrackEventService;

        public DebugOutputMap(bool battleprocess, string statusHeader, MatchModel match, List<CommandVO> commandHistory, IMatchTrackEventService matchTrackEventService)
        {
            this.statusHeader = statusHeader;
            this.battleprocess = battleprocess;
            this.match = match;
            this.commandHistory = commandHistory;
            this.matchTrackEventService = matchTrackEventService;
        }

        void AddStatusHeader(ref string response)
        {
            response += statusHeader;
        }

        /// <summary>
        /// Writes one player's block: the name, the senso and unit classes from the match settings
        /// VO, then funds, buildings and units from the live player state, then event totals from
        /// the track event service. Each class is followed by ", ", so every list ends with a
        /// trailing separator.
        /// </summary>
        void AddPlayerInfo(ref string response, PlayerStateModel player)
        {
            response += "Name: " + GetPlayerName(match, player.id) + "\n";
            // Settings are looked up by the player's id, so every listed player needs an entry in
            // playerMatchSettings.
            PlayerMatchSettingsModel playerSettings = match.settings.playerMatchSettings[player.id];
            PlayerMatchSettingsVO playerMatchSettingsVo = playerSettings.vo;

            AddLineDivider(ref response);

            if (playerMatchSettingsVo != null)
            {
                if (playerMatchSettingsVo.deck != null)
                {
                    if (playerMatchSettingsVo.deck.sensoClasses != null)
                    {
                        response += "SensoClasses: ";
                        foreach (var unitClass in playerMatchSettingsVo.deck.sensoClasses)
                        {
                            response += unitClass + ", ";
                        }

                        response += "\n";
                    }
                    if (playerMatchSettingsVo.deck.unitClasses != null)
                    {
                        response += "UnitClasses: ";
                        foreach (var unitClass in playerMatchSettingsVo.deck.unitClasses)
                        {
                            response += unitClass + ", ";
                        }

                        response += "\n";
                    }
                }
            }

            AddLineDivider(ref response);
            
            if (match.state != null && match.state.playerStates != null)
            {
                var playerState = match.state.playerStates.GetPlayerState(player.id);
                response += "Funds: " + playerState.funds + "\n";

                AddLineDivider(ref response, "buildings", 1);
                foreach (var building in playerState.buildings)
                {
                    // Buildings are printed through their associated unit, which carries the
                    // class, uid, tile and hp.
                    AddUnitInfo(ref response, building.associatedUnitBuilding);
                }

                AddLineDivider(ref response, "units", 1);
                foreach (var unit in playerState.units)
                {
                    AddUnitInfo(ref response, unit);
                }
            }
            
            if (matchTrackEventService != null)
            {
                AddLineDivider(ref response, "TrackEvents", 1);

                var myTrackEvents = matchTrackEventService.GetTrackEventsForPlayer(player.id);
                foreach (var trackEvent in myTrackEvents)
                {   
                    response += " " + trackEvent.event_id + " : " + trackEvent.total + "\n";
                }
            }
        }

        /// <summary>
        /// The tile position is read only for units that are not loaded, so a loaded unit is
        /// printed with its class and hp only.
        /// </summary>
        void AddUnitInfo(ref string response, UnitModel unit)
        {
                if (unit.isLoadedIntoUnit)
                {
                    response += unit.unitClass + ", loaded in to unit, hp=" + unit.hp + "\n";
                }
                else
                {
                    response += unit.unitClass + ", uid = " + unit.uid + ", x=" + unit.currentTile.position.x + ", y=" + unit.currentTile.position.y + " (tile.uid = " + unit.currentTile.uid + "), hp = " + unit.hp + "\n";

                }
        }

        /// <summary>
        /// Players are separated by a "=" divider that is skipped after the last one, and the whole
        /// section is framed by "*" dividers.
        /// </summary>
        void AddPlayersInfo(ref string response)
        {
            AddLineDivider(ref response,"players", 2);

            
            List<PlayerStateModel> playerStates = match.state.playerStates.ToList();
            foreach (var player in playerStates)
            {
                AddPlayerInfo(ref response, player);
                if (player != playerStates.Last())
                {
                    AddLineDivider(ref response, null, 1);
                }

            }
            AddLineDivider(ref response, null, 2);
        }
        
        /// <summary>
        /// Draws a rule 90 characters wide. Hardness 2 uses "*", 1 uses "=", and any other value
        /// "-". A title takes three rule characters, a space, the title and a space, and the loop
        /// fills the rest. For "Map" the prefix is 8 characters, then 90 - (4 + 3 + 1) = 82 more
        /// follow, for 90 in total.
        /// </summary>
        void AddLineDivider(ref string response, string title = null, int hardness = 0)
        {
            char charToUse = '-';
            if ( hardness == 2 ) 
            {
                charToUse = '*';
            }
            else if ( hardness == 1 )
            {
                charToUse = '=';
            }
            else if ( hardness == 0 )
            {
                charToUse = '-';
            }
            int count = 90;
            if (title != null)
            {
                for (int i = 0; i < 3; i++)
                    response += charToUse;
                response += ' ';
                response += title;
                response += ' ';
                count = count - (4 + title.Length + 1);
            }

            for (; count > 0; count--)
            {
                response += charToUse;
            }

            response += '\n';
        }

        void AddLineSpace(ref string response, int nrOfLines = 1)
        {
            for (int i = 0; i < nrOfLines; i++)
                response += "\n";
        }

        /// <summary>
        /// Each line holds the elapsed time since match start, the command number, the issuing
        /// player's name and the raw command data. The name is empty when the key is empty or
        /// matches no player.
        /// </summary>
        void AddCommands(ref string response)
        {
            if (commandHistory == null)
                return;
            foreach (CommandVO command in commandHistory)
            {
                string playerName = String.IsNullOrEmpty(command.key) ? string.Empty : GetPlayerName(match, command.key);
                response += command.timeStamp + " : " + command.commandNr + " : " + playerName + " : " + command.commandData + "\n" ;
            }
        }

        /// <summary>
        /// Reduces a unit to a two-character map code. Buildings give HQ, GG or BB. Sensos and
        /// classes starting with ALIEN_ give characters 6 and 7 of the class, so "ALIEN_SCOUT"
        /// gives "SC". Any other class gives its first two characters.
        /// </summary>
        string UnitToString(UnitModel unit)
        {
            if (unit.isBuilding)
            {
                if (unit.unitClass == "HQ")
                {
                    return "HQ";
                }
                else if (unit.unitClass == "GENERATOR")
                {
                    return "GG";
                }

                return "BB";
            }

            if (unit.isSenso)
            {
                return unit.unitClass.Substring(6,2);
            }

            if (unit.unitClass.StartsWith("ALIEN_"))
            {
                return unit.unitClass.Substring(6, 2);
            } 
                
            return unit.unitClass.Substring(0, 2);
                
        }

        /// <summary>
        /// Draws the grid row by row, framed by a dash border of 3*width+2 characters. Each row is
        /// an "I" followed by one cell and an "I" per column. A cell shows the unit code, else "L"
        /// with the loot funds, else two spaces.
        /// </summary>
        void AddMap(ref string response)
        {
            GridModel gridModel = match.map.grid;
            if (gridModel != null)
            {
                for (int i = 0; i < gridModel.gridWidth; i++)
                    response += "---";
                response += "--\n";
                    
                for (int y = 0; y < gridModel.gridHeight; y++)
                {
                    response += "I";
                    for (int x = 0; x < gridModel.gridWidth; x++)
                    {

                        // Tile uids are row-major: on a 10-wide grid, x=3 and y=2 give 2*10+3 =
                        // 23.
                        int uid = y*gridModel.gridWidth + x;
                        TileModel tileModel = match.map.grid.GetTileByUid(uid);
                        if (tileModel.unit != null)
                        {
                            UnitModel unit = tileModel.unit;
                            string unitString = UnitToString(unit);
                            // Letter case marks the owner: units of the player at index 0 are
                            // lowercase, all others uppercase.
                            int playerIndex = match.players.GetPlayerIndex(unit.owner.id);
                            unitString = playerIndex == 0 ? unitString.ToLower() : unitString.ToUpper();

                            response += unitString;
                        }
                        else if(tileModel.loot != null){
                            response += "L"+tileModel.loot.vo.funds;
                        }
                        else
                        {
                            response += "  ";
                        }

                        response += 'I';
                    }

                    response += '\n';
                }
                        for (int i = 0; i < gridModel.gridWidth; i++)
                            response += "---";
                        response += "--\n";
            }
        }

        public string GetDebugStatus()
        {
            string response = string.Empty;
            
            AddStatusHeader(ref response);
            
            if(match != null && match.map!= null && match.map.grid!= null) {

                AddLineDivider(ref response, "Map",2);
                AddMap(ref response);
                
                AddPlayersInfo(ref response);
                response += "TurnNr: " + GetCurrentTurnNr(match) + "\n";
                response += "TurnTaker: " + GetPlayerName(match, GetCurrentPlayerId(match)) + "\n";
                
                // The command count is printed only when a history was given, but the Commands
                // divider is drawn either way.
                if (commandHistory != null)
                    response += "CommandNr: " + commandHistory.Count + "\n";
                AddLineDivider(ref response,"Commands",2);
                AddCommands(ref response);
            }
            return response;
        }

        private int GetCurrentTurnNr(MatchModel match)
        {
            return match.state.currentTurn;
        }
        
        private string GetCurrentPlayerId(MatchModel match)
        {
            return match.state.currentPlayerState.id;
        }

        /// <summary>
        /// Scans match.players in order and returns null when no player has the id; string
        /// concatenation prints that null as nothing.
        /// </summary>
        private string GetPlayerName(MatchModel match, string playerId)
        {
            foreach (PlayerModel player in match.players)
            {
                if (playerId == player.id)
                {
                    return player.name;
                }
            }
            return null;
        }
    }
}
