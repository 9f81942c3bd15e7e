using System.Collections;
using System.Collections.Generic;
using Peldaria;
using Xunit;

namespace Game.Tests
{
    public class MiniJsonResponseTests
    {
        [Fact]
        public void AResponseReadsDeserializedJsonAndSerializesBackToTheSameFields()
        {
            // The first uid is written as a string too large for an int, and the second picture is
            // an empty string, so both have to survive the round trip unchanged.
            var text = "{ \"data\": [ {\"uid\": \"100200300400\", \"name\": \"Ann \\\"A\\\"\\n\\u00e9\", \"pic_square\": \"http://127.0.0.1/a.png\", \"is_app_user\": true},"
                + " {\"uid\": \"7\", \"name\": \"Bo\", \"pic_square\": \"\", \"is_app_user\": false} ] }";
            var friends = new FacebookFriendsResponse((IDictionary)MiniJSON.Json.Deserialize(text));

            Assert.Equal(2, friends.data.Count);
            Assert.Equal("100200300400", friends.data[0].uid);
            Assert.Equal("Ann \"A\"\n\u00e9", friends.data[0].name);
            Assert.True(friends.data[0].is_app_user);
            Assert.False(friends.data[1].is_app_user);

            // Serialize, reserialize and parse again. Comparing the two ToString results checks
            // every field at once, and the name and picture are then checked on their own.
            var again = new FacebookFriendsResponse((IDictionary)MiniJSON.Json.Deserialize(MiniJSON.Json.Serialize(friends.Serialize())));
            Assert.Equal(friends.ToString(), again.ToString());
            Assert.Equal("Ann \"A\"\n\u00e9", again.data[0].name);
            Assert.Equal("http://127.0.0.1/a.png", again.data[0].pic_square);
        }

        [Fact]
        public void WholeNumbersComeBackAsLongAndTheVersionResponseReadsThem()
        {
            var dict = (Dictionary<string, object>)MiniJSON.Json.Deserialize("{\"version\": 42, \"timestamp\": 1500000000123, \"rate\": 1.5}");
            Assert.IsType<long>(dict["timestamp"]);
            Assert.Equal(1500000000123L, (long)dict["timestamp"]);
            Assert.Equal(1.5, (double)dict["rate"]);

            var version = new GetMasterVersionResponse(dict);
            Assert.Equal(42, version.version);
            // Only the version field is written back; timestamp and rate are not part of this
            // response's output.
            Assert.Equal("{\"version\":42}", MiniJSON.Json.Serialize(version.Serialize()));
        }
    }
}
