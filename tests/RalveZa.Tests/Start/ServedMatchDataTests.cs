/*
 * Loads the game data served from Resources/Server into a fresh BattleContext and starts matches
 * on it through the battle core's signals. The constructor reads the data manifest and decodes
 * every listed file into a map keyed by output path. It hands both to the manifest file data
 * provider, then requires LoadLatestData's callback to have run. Start builds a two-player match
 * record from the loaded settings catalogue and each player's settings JSON, then dispatches the
 * scene and state init signals. One test starts every mission and every map's default settings;
 * the other plays a load, an unload and a bomb on the deck mission.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using RalveZa.BattleCore;
using UnityEngine;
using Xunit;

namespace RalveZa.Tests
{
    /// <summary>
    /// The game data that the server stand-in serves from Resources/Server: its data manifest read back by the
    /// battle core, which loads every catalogue and starts a match of each mission and of each map's own settings
    /// (skirmish, PvP, pass and play).
    /// </summary>
    [Collection("BattleCore")]
    public class ServedMatchDataTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test loads data into its own
        /// context.
        /// </summary>
        private readonly BattleContext context = new BattleContext();

        public ServedMatchDataTests()
        {
            // Files are read straight from the Server folder by relative path; nothing is started
            // or listened on here.
            var content = new GameServer.Content(Path.Combine(PlayerLoop.resourcesPath, "Server"), "http://127.0.0.1/");
            var manifest = JsonConvert.DeserializeObject<RalveZa.BattleCore.ManifestVO<ManifestFileVO>>(Encoding.UTF8.GetString(content.Get("data/manifest.json")));
            // ToDictionary throws if two manifest entries share an outputPath.
            var files = manifest.files.ToDictionary(file => file.outputPath, file => Encoding.UTF8.GetString(content.Get(file.path)));
            // Init's completion isn't awaited; the LoadLatestData check below is what the
            // constructor relies on.
            Get<RalveZa.BattleCore.IManifestFileDataProvider>().Init(new DataBaseInfo(manifest, files), () => { });
            bool loaded = false;
            Get<IMatchDataController>().LoadLatestData(() => loaded = true, null);
            // Asserting right after the call requires LoadLatestData to call back before it
            // returns; a deferred completion would fail here.
            Assert.True(loaded);
        }

        private T Get<T>() { return context.injectionBinder.GetInstance<T>(); }

        // A player's settings as the client adds them to a new match: each unit class's data, and the deck.
        private const string PlayerSettings = "{ \"unitClassIdToUnitDataRefs\": { \"HQ\": \"unit_hq_0\", \"GRUNT\": \"unit_grunt_0\", \"TANK\": \"unit_tank_0\", \"ARTILLERY\": \"unit_artillery_0\", \"JET\": \"unit_jet_0\" },"
            + " \"deck\": { \"sensoClasses\": [], \"unitClasses\": [\"GRUNT\", \"TANK\", \"ARTILLERY\"], \"supers\": [] } }";

        // The settings of a player with a deck (a mission with a loadout), as the client adds them for a new player.
        private const string DeckSettings = "{ \"unitClassIdToUnitDataRefs\": { \"HQ\": \"unit_hq_0\", \"GRUNT\": \"unit_grunt_0\", \"JET\": \"unit_jet_0\","
            + " \"comp_superpower_bomb_0\": \"comp_superpower_bomb_0\" }, \"deck\": { \"sensoClasses\": [], \"unitClasses\": [\"GRUNT\", \"JET\"], \"supers\": [\"comp_superpower_bomb_0\"] } }";

        /// <summary>
        /// Only p1's settings can be replaced; p2 always gets PlayerSettings.
        /// </summary>
        private MatchModel Start(string settingsId, string mapId, string playerSettings = PlayerSettings)
        {
            // Each player's settings sit in the metadata under the prefix plus the player id, and
            // match_settings is the catalogue entry serialised back to JSON.
            var vo = new MatchVO
            {
                match_id = "m1", match_type = "pve", state = "inprogress",
                players = new List<PlayerVO> { new PlayerVO { id = "p1", state = "creator" }, new PlayerVO { id = "p2", state = "accepted" } },
                match_settings = JsonConvert.SerializeObject(Get<IMatchSettingsDataProvider>()[settingsId]),
                metadata = new Dictionary<string, string>
                {
                    { MatchVO.PLAYER_MATCH_SETTINGS_PREFIX + "p1", playerSettings },
                    { MatchVO.PLAYER_MATCH_SETTINGS_PREFIX + "p2", PlayerSettings }
                }
            };
            var match = new MatchModel(vo, Get<IMapDataProvider>()[mapId]);
            Get<InitMatchSceneSignal>().Dispatch(match);
            // The scene init runs first, then the state init, which is given "p1".
            Get<InitMatchStateSignal>().Dispatch(new MatchStateInitParams(match, "p1"));
            return match;
        }

        [Fact]
        public void EachMissionAndEachMapsOwnSettingsStartAMatchWithItsUnitsAndBothHeadquarters()
        {
            // Each pair is [settings id, map id]: every mission's own pair comes first, then every
            // map with its default_settings_id.
            var matches = Get<IMissionDataProvider>().Select(mission => new[] { mission.match_settings_id, mission.map_id })
                .Concat(Get<IMapDataProvider>().Select(map => new[] { map.default_settings_id, map.id }));
            foreach (string[] settingsAndMap in matches)
            {
                MatchModel match = Start(settingsAndMap[0], settingsAndMap[1]);
                MatchSettingsVO settings = Get<IMatchSettingsDataProvider>()[settingsAndMap[0]];

                foreach (UnitLocationVO unit in settings.units_initial)
                    Assert.Equal(unit.owner == 0 ? "p1" : "p2", Get<IUnitModelFactory>().GetModel(unit.uid).owner.id);
                Assert.NotNull(match.state.playerStates["p1"].Hq);
                Assert.NotNull(match.state.playerStates["p2"].Hq);
            }
        }

        [Fact]
        public void OnTheDeckMissionTheGruntLoadsIntoTheJetAndIsUnloadedAndTheDecksBombStrikes()
        {
            MissionVO mission = Get<IMissionDataProvider>()["practice_deck_1"];
            Assert.True(mission.loadout_enabled);
            MatchModel match = Start(mission.match_settings_id, mission.map_id, DeckSettings);
            var commands = Get<IPlayerCommandService>();
            IUnitModelFactory units = Get<IUnitModelFactory>();
            // Commands are recorded into the match's turn actions, and the turn is started before
            // any unit acts.
            commands.SetCommandContainer(match.turnActions);
            commands.Execute(commands.CreatePlayerCommand<StartNewTurnPlayerCommand>());
            // This relies on this mission's initial units having uids 1, 2 and 3 for the grunt,
            // the enemy and the jet.
            UnitModel grunt = units.GetModel(1), enemy = units.GetModel(2), jet = units.GetModel(3);

            var load = commands.CreatePlayerCommand<LoadUnitPlayerCommand>().Init(jet.uid);
            // The grunt's path runs from its own tile to the jet's tile.
            load.InitMovement(grunt.uid, new List<int> { grunt.currentTile.uid, jet.currentTile.uid });
            commands.Execute(load);
            Assert.Contains(grunt, jet.loadedUnits);
            // The grunt is unloaded onto the tile at (2, 2); the jet itself gets no path.
            var unload = commands.CreatePlayerCommand<UnloadUnitPlayerCommand>().Init(grunt.uid, match.map.grid.GetTileAt(2, 2).uid);
            unload.InitMovement(jet.uid, null);
            commands.Execute(unload);
            Assert.Same(grunt, match.map.grid.GetTileAt(2, 2).unit);

            var bomb = commands.CreatePlayerCommand<SuperPowerBombPlayerCommand>();
            // The super power is fired from p1's HQ, with the id listed in DeckSettings' supers.
            bomb.InitSuperPower(match.state.playerStates["p1"].Hq.uid, "comp_superpower_bomb_0");
            commands.Execute(bomb.Init(enemy.currentTile.uid));
            // The expected hit points are written as this difference; the second assert checks the
            // power is recorded as used.
            Assert.Equal(10 - 4, enemy.hp);
            Assert.Contains("comp_superpower_bomb_0", match.state.playerStates["p1"].usedSuperPowers);
        }
    }
}
