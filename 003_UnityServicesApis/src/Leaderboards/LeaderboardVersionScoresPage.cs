using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// A page of one version's scores. A null version or results is omitted, and Offset, Limit and
    /// Total of 0 are not written, so an absent field reads back as 0.
    /// </summary>
    [DataContract(Name = "LeaderboardVersionScoresPage")]
    [Preserve]
    public class LeaderboardVersionScoresPage
    {

        /// <summary>
        /// Gets or Sets Version
        /// </summary>
        [DataMember(Name = "version", EmitDefaultValue = false)]
        [Preserve]
        public LeaderboardVersion _Version { get; set; }

        /// <summary>
        /// Gets or Sets Offset
        /// </summary>
        [DataMember(Name = "offset", EmitDefaultValue = false)]
        [Preserve]
        public int Offset { get; set; }

        /// <summary>
        /// Gets or Sets Limit
        /// </summary>
        [DataMember(Name = "limit", EmitDefaultValue = false)]
        [Preserve]
        public int Limit { get; set; }

        /// <summary>
        /// Gets or Sets Total
        /// </summary>
        [DataMember(Name = "total", EmitDefaultValue = false)]
        [Preserve]
        public int Total { get; set; }

        /// <summary>
        /// Gets or Sets Results
        /// </summary>
        [DataMember(Name = "results", EmitDefaultValue = false)]
        [Preserve]
        public List<LeaderboardEntry> Results { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardVersionScoresPage" /> class.
        /// </summary>
        /// <param name="version">version.</param>
        /// <param name="offset">offset.</param>
        /// <param name="limit">limit.</param>
        /// <param name="total">total.</param>
        /// <param name="results">results.</param>
        [Preserve]
        public LeaderboardVersionScoresPage(LeaderboardVersion version = null, int offset = 0, int limit = 0, int total = 0, List<LeaderboardEntry> results = null)
        {
            this._Version = version;
            // The paging values are stored unchecked, so a negative or out-of-range offset is kept
            // as given.
            this.Offset = offset;
            this.Limit = limit;
            this.Total = total;
            this.Results = results;
        }
    }
}
