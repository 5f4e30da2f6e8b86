/*
 * Checks how configuration text becomes game properties. A properties text is parsed into a
 * dictionary and loaded into the static GameProperties. Separately, a VO is filled from a
 * dictionary with dotted keys and read back out. A value that does not parse is skipped while the
 * other keys still apply.
 */
using System.Collections.Generic;
using Xunit;

namespace RalveZa.Tests
{
    public class GamePropertiesTests
    {
        [Fact]
        public void ConfigPropertiesAreParsedIntoGameProperties()
        {
            // The text mixes \n and \r\n line ends and includes a comment line and a line with no
            // '=', none of which may stop the lines around them from being read.
            string config =
                "# server\n" +
                "server.protocol = http://\n" +
                "server.host = 127.0.0.1\r\n" +
                "server.ports = 8080,\n" +
                "connection.showSlowConnectionThreshold = 2.5\n" +
                "skip.ftue = true\n" +
                "login.delayedLoginTime = 1,x\n" +
                "battleNetwork.matchLoadoutTimeout = 0\n" +
                "not a setting\n";

            GameProperties.Load(PropertiesUtil.ParseDictionary(config));

            Assert.Equal("127.0.0.1", GameProperties.serverHost);
            // One URL a port, an empty port giving the URL without one; the first is in use.
            Assert.Equal(new List<string> { "http://127.0.0.1:8080/", "http://127.0.0.1/" }, GameProperties.serverUrls);
            Assert.Equal("http://127.0.0.1:8080/", GameProperties.serverUrl);
            Assert.Equal(2.5, GameProperties.connectionShowSlowConnectionThreshold);
            Assert.True(GameProperties.skipFtue);
            // From "1,x" only the part that parses as an int is kept, giving [1].
            Assert.Equal(new List<int> { 1 }, GameProperties.loginDelayedLoginTime);
            // The test expects 45 even though the text sets 0.
            Assert.Equal(45, GameProperties.battleNetworkMatchLoadoutTimeout);
        }

        [Fact]
        public void AValueThatDoesNotParseLeavesTheFieldAndTheRestApply()
        {
            var vo = new GamePropertiesVO();
            // FileNameToObjectName maps each dotted key such as "deck.maxSlots" to its field, here
            // deck_maxSlots.
            PropertiesUtil.DictionaryToObject(vo, new Dictionary<string, string> { { "server.login.version", "two" }, { "deck.maxSlots", "8" } }, 0, PropertiesUtil.FileNameToObjectName);

            // "two" is not an int, so server_login_version keeps its default 0, yet deck_maxSlots
            // still gets 8.
            Assert.Equal(0, vo.server_login_version);
            Assert.Equal(8, vo.deck_maxSlots);
            // Writing the VO back with ObjectNameToFileName restores the dotted key, with the
            // value as text.
            Assert.Equal("8", PropertiesUtil.ObjectToDictonary(vo, 0, PropertiesUtil.ObjectNameToFileName)["deck.maxSlots"]);
        }
    }
}
