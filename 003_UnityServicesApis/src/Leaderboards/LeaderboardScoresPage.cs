using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Offset, Limit and Total omit default values, so 0 is never written and an absent field reads
    /// back as 0. A first page with offset 0 therefore arrives without an offset field.
    /// </summary>
    [DataContract(Name = "LeaderboardScoresPage")]
    [Preserve]
    public class LeaderboardScoresPage
    {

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
        /// Initializes a new instance of the <see cref="LeaderboardScoresPage" /> class.
        /// </summary>
        /// <param name="offset">offset.</param>
        /// <param name="limit">limit.</param>
        /// <param name="total">total.</param>
        /// <param name="results">results.</param>
        [Preserve]
        public LeaderboardScoresPage(int offset = 0, int limit = 0, int total = 0, List<LeaderboardEntry> results = null)
        {
            this.Offset = offset;
            this.Limit = limit;
            this.Total = total;
            // Results may be null when the reply has no results field.
            this.Results = results;
        }
    }
}
