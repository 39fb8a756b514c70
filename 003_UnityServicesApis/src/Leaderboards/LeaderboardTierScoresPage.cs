using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// A page of scores within one tier. A null Tier is omitted. Offset, Limit and Total of 0 are
    /// not written, so a missing field and 0 cannot be told apart.
    /// </summary>
    [DataContract(Name = "LeaderboardTierScoresPage")]
    [Preserve]
    public class LeaderboardTierScoresPage
    {

        /// <summary>
        /// Gets or Sets Tier
        /// </summary>
        [DataMember(Name = "tier", EmitDefaultValue = false)]
        [Preserve]
        public string Tier { get; set; }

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
        /// Initializes a new instance of the <see cref="LeaderboardTierScoresPage" /> class.
        /// </summary>
        /// <param name="tier">tier.</param>
        /// <param name="offset">offset.</param>
        /// <param name="limit">limit.</param>
        /// <param name="total">total.</param>
        /// <param name="results">results.</param>
        [Preserve]
        public LeaderboardTierScoresPage(string tier = null, int offset = 0, int limit = 0, int total = 0, List<LeaderboardEntry> results = null)
        {
            this.Tier = tier;
            this.Offset = offset;
            this.Limit = limit;
            this.Total = total;
            // Results is stored by reference and is null when absent.
            this.Results = results;
        }
    }
}
