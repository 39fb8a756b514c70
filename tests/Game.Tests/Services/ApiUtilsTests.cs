/*
 * Checks the ApiUtils helpers that format request parameters and headers: list values split by
 * collection format, single values written as invariant text, and the choice of Content-Type and
 * Accept. Entries flattens a multimap into ordered "key=value" strings for comparison.
 */
using System.Collections.Generic;
using System.Linq;
using Unity.Services.Apis;
using Xunit;

namespace Game.Tests.Services
{
    public class ApiUtilsTests
    {
        static readonly IApiConfiguration Config = new ApiConfiguration();

        /// <summary>
        /// For example, {id: [a, b c]} becomes ["id=a", "id=b c"].
        /// </summary>
        static List<string> Entries(Multimap<string, string> map) =>
            map.SelectMany(pair => pair.Value.Select(value => pair.Key + "=" + value)).ToList();

        [Fact]
        public void ListParametersFollowTheirCollectionFormat()
        {
            var ids = new List<string> { "a", "b c" };

            // "csv" joins the values into one entry with commas and leaves the space unescaped.
            Assert.Equal(new[] { "id=a,b c" }, Entries(ApiUtils.ParameterToMultiMap(Config, "csv", "id", ids)));
            Assert.Equal(new[] { "id=a", "id=b c" }, Entries(ApiUtils.ParameterToMultiMap(Config, "multi", "id", ids)));
        }

        [Fact]
        public void SingleValuesBecomeInvariantText()
        {
            // 1.5 becomes "1.5" with a dot, whatever the current culture.
            Assert.Equal(new[] { "scale=1.5" }, Entries(ApiUtils.ParameterToMultiMap(Config, "multi", "scale", 1.5)));
            Assert.Equal("true", ApiUtils.ParameterToString(Config, true));
            // Null becomes an empty string.
            Assert.Equal("", ApiUtils.ParameterToString(Config, null));
        }

        [Fact]
        public void HeaderSelectionPrefersJsonAndIsNullWhenEmpty()
        {
            Assert.Null(ApiUtils.SelectHeaderContentType(new string[0]));
            Assert.Null(ApiUtils.SelectHeaderAccept(new string[0]));

            Assert.Equal("application/json", ApiUtils.SelectHeaderContentType(new[] { "text/plain", "application/json" }));
            // With no JSON type offered, the first listed type is chosen.
            Assert.Equal("text/plain", ApiUtils.SelectHeaderContentType(new[] { "text/plain", "application/octet-stream" }));
            Assert.Equal("application/json", ApiUtils.SelectHeaderAccept(new[] { "application/problem+json", "application/json" }));
            // With no JSON type offered, Accept lists every type, joined by commas.
            Assert.Equal("text/plain,application/xml", ApiUtils.SelectHeaderAccept(new[] { "text/plain", "application/xml" }));
        }
    }
}
