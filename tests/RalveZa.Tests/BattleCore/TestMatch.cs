/*
 * Builds a started battle from the JSON test data. The manifest and files are loaded into the data
 * provider, and the match data is loaded. A MatchVO is made for p1 and p2, the scene and state
 * init signals are dispatched, the command service is tied to the match's turn actions, and the
 * first turn is started. The helpers then run commands and read their results from the command
 * history. Create and Run use commands, so they work only after it is set near the end of the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RalveZa.BattleCore;

namespace RalveZa.Tests
{
    /// <summary>
    /// The test match of Data/battle-data.json, loaded, set up and started through BattleContext
    /// as the battle flow does it: p1 (to play) and p2 each have an HQ.
    /// </summary>
    public class TestMatch
    {
        public readonly BattleContext context;
        public readonly MatchModel match;
        public readonly IPlayerCommandService commands;
        public readonly IUnitModelFactory units;

        public TestMatch()
        {
            context = new BattleContext();
            var manifest = data["manifest"].ToObject<RalveZa.BattleCore.ManifestVO<ManifestFileVO>>();
            // Each property of the files object becomes one entry, keyed by its name, whose value
            // is that property's JSON turned back into text.
            var files = ((JObject)data["files"]).Properties().ToDictionary(file => file.Name, file => file.Value.ToString());
            Get<RalveZa.BattleCore.IManifestFileDataProvider>().Init(new DataBaseInfo(manifest, files), () => { });
            bool loaded = false;
            Get<IMatchDataController>().LoadLatestData(() => loaded = true, null);
            // The flag is checked right after the call returns, so the load must finish inside
            // LoadLatestData; a load that finishes later or never calls back throws here.
            if (!loaded) throw new InvalidOperationException("match data did not load");

            string playerSettings = data["player-settings"].ToString();
            // Both players get the same player-settings text, stored in metadata under the prefix
            // plus their id. The match settings are the "settings_test" entry turned back into
            // JSON.
            var vo = new MatchVO
            {
                match_id = "m1", match_type = "pvp", state = "inprogress",
                players = new List<PlayerVO> { new PlayerVO { id = "p1", state = "accepted" }, new PlayerVO { id = "p2", state = "accepted" } },
                match_settings = JsonConvert.SerializeObject(Get<IMatchSettingsDataProvider>()["settings_test"]),
                metadata = new Dictionary<string, string>
                {
                    { MatchVO.PLAYER_MATCH_SETTINGS_PREFIX + "p1", playerSettings },
                    { MatchVO.PLAYER_MATCH_SETTINGS_PREFIX + "p2", playerSettings }
                }
            };
            match = new MatchModel(vo, Get<IMapDataProvider>()["map_test"]);
            Get<InitMatchSceneSignal>().Dispatch(match);
            Get<InitMatchStateSignal>().Dispatch(new MatchStateInitParams(match, "p1"));

            // The command service must be bound to this match's turn actions before any command is
            // created or run.
            commands = Get<IPlayerCommandService>();
            commands.SetCommandContainer(match.turnActions);
            units = Get<IUnitModelFactory>();
            Run(Create<StartNewTurnPlayerCommand>());
        }

        /// <summary>
        /// This is static and read only once, from the test output folder, before the first
        /// TestMatch is built.
        /// </summary>
        private static readonly JObject data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "BattleCore", "Data", "battle-data.json")));

        public T Get<T>() { return context.injectionBinder.GetInstance<T>(); }

        public T Create<T>() where T : IPlayerCommand, new() { return commands.CreatePlayerCommand<T>(); }

        /// <summary>Executes the command and gives its own result.</summary>
        public IPlayerCommandResult Run(IPlayerCommand command)
        {
            commands.Execute(command);
            // The latest history entry whose parentCommand is this command is picked, and its
            // first item's result is taken as the command's own. Last throws if no entry matches.
            return commands.commandHistory.Last(execution => execution.parentCommand == command).First().result;
        }

        /// <summary>Ends the turn, hands it to the other player as the battle flow does, and starts it.</summary>
        public StartNewTurnPlayerCommandResult NextTurn()
        {
            Run(Create<EndTurnPlayerCommand>());
            // The turn number and the current player are advanced here by the test itself, between
            // the end and the start of the turn.
            match.state.currentTurn++;
            match.state.playerStates.NextPlayerState(true);
            // The cast throws if the start command gives a result of another type.
            return (StartNewTurnPlayerCommandResult)Run(Create<StartNewTurnPlayerCommand>());
        }

        public TileModel Tile(int x, int y) { return match.map.grid.GetTileAt(x, y); }

        public UnitModel Unit(int uid) { return units.GetModel(uid); }

        public PlayerStateModel Player(string id) { return match.state.playerStates[id]; }

        public BuildingModel Hq(string playerId) { return Player(playerId).Hq; }

        public T SuperPower<T>(string componentId, Action<T> init) where T : BaseSuperPowerPlayerCommand, new()
        {
            T command = Create<T>();
            // The superpower always uses p1's HQ. The init callback lets the test set more fields
            // before the command is returned, unexecuted.
            command.InitSuperPower(Hq("p1").uid, componentId);
            init(command);
            return command;
        }
    }
}
