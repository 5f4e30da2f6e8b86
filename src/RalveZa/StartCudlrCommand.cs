/*
 * Starts a CUDLR debug server under the context view and defines the console commands it serves.
 * These commands cover logger and skip settings, setting or reloading game properties, toggling
 * scene objects by name and setting enemy building hit points. The handlers are static and have no
 * injected instance, so Execute copies the login signal, quit signal and current match service
 * into static fields. Handlers that use those fields depend on Execute having run with skipCudlr
 * off.
 */
using System;
using strange.extensions.command.impl;
using System.Collections.Generic;
using UnityEngine;
using CUDLR;
using strange.extensions.context.api;

namespace RalveZa
{
    public class StartCudlrCommand : Command
    {
        /// <summary>
        /// Static copies of injected services for use by the static console handlers; they stay
        /// null until Execute runs with skipCudlr off.
        /// </summary>
        static LoginSignal s_loginSignal = null;
        static QuitAppSignal s_quitAppSignal = null;
        static ICurrentMatchService s_currentMatchService = null;

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }
        [Inject] public LoginSignal loginSignal { get; set; }
        [Inject] public QuitAppSignal quitAppSignal { get; set; }
        [Inject] public ICurrentMatchService currentMatchService { get; set; }

        public override void Execute()
        {
            Logger.Log("StartCudlrCommand");

            if (!GameProperties.skipCudlr)
            {
                var cudlr = new GameObject("CUDLR");
                cudlr.transform.parent = contextView.transform;
                GameObject.DontDestroyOnLoad(cudlr);
                cudlr.AddComponent<CUDLR.Server>();
                // The console line limit starts from game properties here and can be changed later
                // with the command "logger cudlrMaxLines".
                CUDLR.Console.MAX_LINES = GameProperties.loggerCudlrMaxLines;

                s_loginSignal = this.loginSignal;
                s_quitAppSignal = this.quitAppSignal;
                s_currentMatchService = this.currentMatchService;
            }
        }


        [Command("logger", "logger <help|enabled|filterLevels|includeLevels|excludeLevels|cudlrMaxLines>")]
        public static void handleLogger(string[] args)
        {
            // A single argument does something only when it is "help"; any other single word, or
            // more than two arguments, does nothing.
            if (args.Length == 1)
            {
                if (args[0] == "help")
                {
                    CUDLR.Console.Log("help - this");
                    CUDLR.Console.Log("enabled <bool> - enable/disable logger");
                    CUDLR.Console.Log("filterLevels <string> - filter levels");
                    CUDLR.Console.Log("includeLevels <string> - include levels ex: 997,998,999");
                    CUDLR.Console.Log("excludeLevels <string> - exclude levels ex: 21,22,23,100-106,112,113,115-120,200-203,301-302,500-599");
                    CUDLR.Console.Log("cudlrMaxLines <int> - max cudlr lines");
                }
            }
            else if (args.Length == 2)
            {
                if (args[0] == "enabled")
                {
                    // bool.Parse accepts true or false in any letter case and throws a
                    // FormatException on any other text; this handler does not catch it.
                    Logger.enabled = bool.Parse(args[1]);
                }
                else if (args[0] == "filterLevels")
                {
                    Logger.SetFilterLevels(args[1]);
                }
                else if (args[0] == "includeLevels")
                {
                    Logger.SetIncludeLevels(args[1]);
                }
                else if (args[0] == "excludeLevels")
                {
                    Logger.SetExcludeLevels(args[1]);
                }
                else if (args[0] == "cudlrMaxLines")
                {
                    var lines = args[1];
                    int maxLines;
                    // A value that is not an integer leaves MAX_LINES unchanged; for example,
                    // "logger cudlrMaxLines 500" sets it to 500.
                    if (int.TryParse(lines, out maxLines))
                    {
                        CUDLR.Console.MAX_LINES = maxLines;
                    }
                }
            }
        }

        [Command("skip", "skip <help|UIInputBusy>")]
        public static void handleSkip(string[] args)
        {
            if (args.Length == 1)
            {
                if (args[0] == "help")
                {
                    CUDLR.Console.Log("help - this");
                    CUDLR.Console.Log("UIInputBusy <bool> - enable/disable skip.UIInputBusy");
                }
            }
            else if (args.Length == 2)
            {
                if (args[0] == "UIInputBusy")
                {
                    // Text other than true or false is logged and leaves skipUIInputBusy
                    // unchanged.
                    try
                    {
                        GameProperties.skipUIInputBusy = bool.Parse(args[1]);
                    }
                    catch(System.Exception)
                    {
                        Logger.Log("Invalid input: '" + args[1] + "', need to be a bool");
                    }
                    
                }
            }
        }

        [Command("set", "set <property.name> <property.value>")]
        public static void HandleSet(string[] args)
        {
            // Needs exactly two arguments, the property name and its value; for example, "set
            // server.host x" gives an argument array of length 2.
            if (args.Length != 2)
            {
                Logger.Error("Invalid amount of arguments.");
                Logger.Error("Usage: set <property.name> <property.value>");
                return;
            }
            else if (args[0] == "server.host")
            {
                // The dotted property name goes through FileNameToStaticObjectName before the
                // value is written onto GameProperties; for server.host a platform login is
                // dispatched right after.
                PropertiesUtil.SetValueToType(typeof(GameProperties), PropertiesUtil.FileNameToStaticObjectName(args[0]), args[1]);
                s_loginSignal.Dispatch(EnumAuthProvider.Platform);
            }
            else
            {
                var propDict = new Dictionary<string, string>();
                propDict[args[0]] = args[1];
                // Any other property is written the same way, with no login.
                PropertiesUtil.SetValueToType(typeof(GameProperties), PropertiesUtil.FileNameToStaticObjectName(args[0]), args[1]);
            }
        }

        [Command("reload", "reload game settings")]
        public static void HandleReload(string[] args)
        {
            GameProperties.Load();
        }

        [Command("toggle", "toggle <object.name>")]
        public static void ToggleObjectActive(string[] args)
        {
            if (args.Length != 1)
            {
                Logger.Error("Invalid amount of arguments.");
                Logger.Error("Usage: toggle <object.name>");
                return;
            }

            // FindObjectsOfTypeAll also returns inactive objects, so a hidden object can be
            // toggled back on; it can also include loaded assets that are not in a scene.
            var allTransforms = Resources.FindObjectsOfTypeAll<Transform>();
            bool found = false;
            // Every transform with exactly this name is flipped, not only the first; for example,
            // two objects named Hud, one active and one inactive, swap states.
            foreach (var _t in allTransforms)
            {
                if (_t.name == args[0])
                {
                    _t.gameObject.SetActive(!_t.gameObject.activeSelf);
                    found = true;
                }
            }

            // Logged only when no name matched.
            if (!found) Logger.Error("Object not found: " + args[0]);
        }

        [Command("kill_hq", "Kill Enemy HQ")]
        public static void KillEnemyHQ(string[] args)
        {
            // Finds the opponent of the player whose state is current, through the match service
            // that Execute stored.
            var opponentState = s_currentMatchService.currentMatch.state.playerStates
                .GetOpponent(s_currentMatchService.currentMatch.state.playerStates.currentPlayerState);
            
            foreach (var buildingModel in opponentState.buildings)
            {
                // Each opponent building's associated unit has its hp set to 1; the buildings
                // themselves are not removed here.
                buildingModel.associatedUnitBuilding.hp = 1;
            }
        }

        private static void PrintStream(System.IO.Stream stream)
        {
            // Rewinds to the start, so the whole stream is logged no matter how much of it was
            // read before.
            stream.Position = 0;
            var sr = new System.IO.StreamReader(stream);
            CUDLR.Console.Log(sr.ReadToEnd());
        }
    }
}
