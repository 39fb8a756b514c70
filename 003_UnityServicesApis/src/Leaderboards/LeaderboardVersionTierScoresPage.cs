using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// One page of tier leaderboard entries with its paging window. Members marked EmitDefaultValue
    /// false are left out of the JSON when they hold their default, so an Offset, Limit or Total of
    /// 0 and a null Tier, version or Results are not written.
    /// </summary>
    [DataContract(Name = "LeaderboardVersionTierScoresPage")]
    [Preserve]
    public class LeaderboardVersionTierScoresPage
    {
        /// <summary>
        /// Tier name
        /// </summary>
        [DataMember(Name = "tier", EmitDefaultValue = false)]
        [Preserve]
        public string Tier { get; set; }
        /// <summary>
        /// Gets or Sets Version
        /// </summary>
        [DataMember(Name = "version", EmitDefaultValue = false)]
        [Preserve]
        public LeaderboardVersion _Version { get; set; }
        /// <summary>
        /// The paging offset for the current page
        /// </summary>
        [DataMember(Name = "offset", EmitDefaultValue = false)]
        [Preserve]
        public int Offset { get; set; }
        /// <summary>
        /// The paging limit for the current page
        /// </summary>
        [DataMember(Name = "limit", EmitDefaultValue = false)]
        [Preserve]
        public int Limit { get; set; }
        /// <summary>
        /// The total number of results matching the query
        /// </summary>
        [DataMember(Name = "total", EmitDefaultValue = false)]
        [Preserve]
        public int Total { get; set; }
        /// <summary>
        /// Tier leaderboard results for the current page
        /// </summary>
        [DataMember(Name = "results", EmitDefaultValue = false)]
        [Preserve]
        public List<LeaderboardEntry> Results { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardVersionTierScoresPage" /> class.
        /// </summary>
        /// <param name="tier">Tier name.</param>
        /// <param name="version">version.</param>
        /// <param name="offset">The paging offset for the current page.</param>
        /// <param name="limit">The paging limit for the current page.</param>
        /// <param name="total">The total number of results matching the query.</param>
        /// <param name="results">Tier leaderboard results for the current page.</param>
        [Preserve]
        public LeaderboardVersionTierScoresPage(string tier = null, LeaderboardVersion version = null, int offset = 0, int limit = 0, int total = 0, List<LeaderboardEntry> results = null)
        {
            // Every argument is optional, so a page built with no arguments has null Tier and
            // Results and zero paging numbers. Results keeps the caller's list reference.
            this.Tier = tier;
            this._Version = version;
            this.Offset = offset;
            this.Limit = limit;
            this.Total = total;
            this.Results = results;
        }
    }
}
