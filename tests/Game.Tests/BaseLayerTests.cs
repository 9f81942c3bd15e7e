/*
 * Parses a shop stone history JSON through the response classes, checks how each kind of field is
 * coerced or defaulted, and checks that serializing and parsing again gives the same text.
 */
using System.Collections;
using System.Collections.Generic;
using Peldaria;
using Xunit;

namespace Game.Tests
{
    public class BaseLayerTests
    {
        [Fact]
        public void AResponseReadsItsListAndFieldsThroughIDLiteBase()
        {
            // The JSON mixes value forms on purpose: free_stone as a string and as 5.0, an id
            // beyond int range, a null memo, and a second entry that lacks most keys.
            var text = "{\"purchased_stone\": 120, \"free_stone\": \"35\", \"history\": ["
                + "{\"id\": 9000000001, \"type\": 1, \"platform\": 2, \"google_stone\": 100, \"free_stone\": 5.0,"
                + " \"name_id\": \"SHOP_STONE_100\", \"memo\": null, \"created_at\": 1500000000},"
                + "{\"id\": 2, \"type\": 2, \"platform\": 1, \"apple_stone\": 20, \"memo\": \"gift\"}]}";
            var response = new ShopStoneHistoryResponse((IDictionary)MiniJSON.Json.Deserialize(text));

            Assert.Equal(120, response.purchased_stone);
            // The string "35" must still read as the integer 35.
            Assert.Equal(35, response.free_stone);
            Assert.Equal(2, response.history.Count);
            var first = response.history[0];
            Assert.Equal(9000000001L, first.id);
            Assert.Equal(PlatformType.android, first.platform);
            Assert.Equal(100, first.google_stone);
            Assert.Equal(5, first.free_stone);
            Assert.Equal("SHOP_STONE_100", first.name_id);
            Assert.Null(first.memo);
            Assert.Equal(1500000000L, first.created_at);
            // Missing keys: ParseString gives "", ParseNullableString null, the numbers 0.
            var second = response.history[1];
            Assert.Equal(PlatformType.ios, second.platform);
            Assert.Equal(20, second.apple_stone);
            Assert.Equal(0, second.google_stone);
            Assert.Equal(string.Empty, second.name_id);
            Assert.Equal("gift", second.memo);

            // Round trip: the response is serialized, written as JSON, parsed and compared by
            // ToString, with a long id and a memo checked as well.
            var again = new ShopStoneHistoryResponse((IDictionary)MiniJSON.Json.Deserialize(MiniJSON.Json.Serialize(response.Serialize())));
            Assert.Equal(response.ToString(), again.ToString());
            Assert.Equal(9000000001L, again.history[0].id);
            Assert.Equal("gift", again.history[1].memo);
        }
    }
}
