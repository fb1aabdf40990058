/*
 * Pins how HttpParamsSerializer turns a dictionary, a list of path segments or a plain object into
 * the text appended to a URL, with spaces and reserved characters percent-escaped.
 */
using System.Collections.Generic;
using VALSAFEN.Mobile.Common.Utilities;
using Xunit;

namespace VALSAFEN.Mobile.Tests
{
    /// <summary>
    /// The query and path that the proxies append to the server's base URL.
    /// </summary>
    public class HttpParamsSerializerTests
    {
        [Fact]
        public void Query_and_path_are_escaped_as_the_proxies_send_them()
        {
            var serializer = new HttpParamsSerializer();

            Assert.Equal("?a=x%20y&b=1", serializer.Serialize(new Dictionary<string, string> { ["a"] = "x y", ["b"] = "1" }));
            Assert.Equal("/v1/a%20b", serializer.Serialize(new List<string> { "v1", "a b" }));
            Assert.Equal(string.Empty, serializer.Serialize((IDictionary<string, string>)null));
        }

        [Fact]
        public void Object_gives_its_public_instance_properties_with_escaped_values()
        {
            // Only Name appears, because the static Shared and the private Hidden are left out.
            // Its value "a & b=c" becomes a%20%26%20b%3Dc, so & and = cannot split the query.
            Assert.Equal("?Name=a%20%26%20b%3Dc", new HttpParamsSerializer().Serialize(new Query()));
        }

        private class Query
        {
            public static string Shared { get; set; } = "s";

            public string Name { get; set; } = "a & b=c";

            private string Hidden { get; set; } = "h";
        }
    }
}
