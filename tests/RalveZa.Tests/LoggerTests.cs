/*
 * Sends console output to a StringWriter, logs under include and exclude lists, then under a
 * filter list, then with logging off, and checks which lines come out. The finally block puts back
 * the logger's static settings and the console, so tests run after this one see the defaults.
 */
using System;
using System.IO;
using Xunit;

namespace RalveZa.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void LevelsAreShownAsTheFilterIncludeAndExcludeListsSay()
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Logger.SetExcludeLevels("300-305");
                // With 300-305 excluded and 301 included, the assertions below expect the call
                // line hidden and the stats and ui lines shown.
                Logger.SetIncludeLevels("301");
                Logger.Log("call", GameLoggerLevel.NETWORK_CALL);
                Logger.Log("stats", GameLoggerLevel.NETWORK_CALL_STATS);
                Logger.Log("ui", GameLoggerLevel.UI);

                // Under this filter the assertions expect the network line shown, the second ui
                // line hidden, and a line with no level still shown.
                Logger.SetFilterLevels("10, 200-201");
                Logger.Log("network", LoggerLevel.NETWORK);
                Logger.Log("ui again", GameLoggerLevel.UI);
                Logger.Log("no level");

                // With the logger off, both the log line and the warning are dropped.
                Logger.enabled = false;
                Logger.Log("off", LoggerLevel.NETWORK);
                Logger.Warn("off warning");
            }
            finally
            {
                Logger.enabled = true;
                Logger.SetFilterLevels(null);
                Logger.SetIncludeLevels(null);
                Logger.SetExcludeLevels(null);
                Console.SetOut(console);
            }

            string log = output.ToString();
            Assert.DoesNotContain("[NETWORK_CALL] call", log);
            Assert.Contains("[NETWORK_CALL_STATS] stats", log);
            Assert.Contains("[UI] ui", log);
            Assert.Contains("[NETWORK] network", log);
            Assert.DoesNotContain("ui again", log);
            Assert.Contains("no level", log);
            // Both lines written while the logger is off contain "off" and no other logged text
            // does, so this one check covers them both.
            Assert.DoesNotContain("off", log);
        }
    }
}
