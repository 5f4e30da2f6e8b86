/*
 * Checks NetworkUtil's request encoding and reply parsing without a server. The post data carries
 * a session token, a txn value and the request's own fields as JSON under data. A request that
 * needs a session throws when it has no token, while a login does not. A reply's JSON is parsed
 * into its request's response type.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RalveZa.Tests
{
    public class NetworkRequestTests
    {
        [Fact]
        public void ARequestIsSentAsItsOwnFieldsInJsonBesideTheSessionToken()
        {
            var request = new UpdateItemRequestVO("item_7", "{\"viewed\":true}", null, new List<string> { "keycard" });
            // onSuccess is set, yet the data below holds only the four request fields, so
            // callbacks are not serialized.
            request.onSuccess = response => { };

            Dictionary<string, string> postData = NetworkUtil.CreatePostData(request, "token-1");

            Assert.Equal("token-1", postData["session_token"]);
            Assert.False(string.IsNullOrEmpty(postData["txn"]));
            JObject data = JObject.Parse(postData["data"]);
            // Asserts the order of the JSON properties, not just their names.
            Assert.Equal(new[] { "item_id", "data", "remove_tag_ids", "add_tag_ids" }, data.Properties().Select(p => p.Name));
            Assert.Equal("item_7", (string)data["item_id"]);
            Assert.Equal("keycard", (string)data["add_tag_ids"][0]);
            // The form string begins with the txn field.
            Assert.StartsWith("txn=", NetworkUtil.GetPostDataAsString(postData));
        }

        [Fact]
        public void OnlyARequestThatNeedsASessionIsRefusedWithoutOne()
        {
            Assert.Throws<InvalidSessionException>(() => NetworkUtil.CreatePostData(new GetItemRequestVO(), null));

            // A login has no session yet, so a null token is accepted and no session_token key is
            // added.
            var login = new LoginRequestVO(TurboLoginType.DEVICE.id, "device-token");
            Dictionary<string, string> postData = NetworkUtil.CreatePostData(login, null);
            Assert.False(postData.ContainsKey("session_token"));
            Assert.Equal("device", (string)JObject.Parse(postData["data"])["provider_type"]);
        }

        [Fact]
        public void AReplyIsParsedIntoTheResponseOfItsRequest()
        {
            var request = new GetMatchRequestVO(new List<string> { "m1" });

            // ack false marks the reply as failed, and the return code decides which failure check
            // is true. The match list is still parsed.
            MatchResponseVO reply = NetworkUtil.ParseResponse("{\"ack\":false,\"return_code\":\"invalid_update_sequence\",\"matches\":[{\"match_id\":\"m1\",\"update_sequence\":4}]}", request);

            Assert.True(reply.IsFail());
            Assert.True(reply.IsInvalidUpdateSequence());
            Assert.False(reply.IsInvalidSession());
            Assert.Equal(4, reply.matches[0].update_sequence);
            // The reply takes its method from the request.
            Assert.Equal(request.method, reply.method);
        }
    }
}
