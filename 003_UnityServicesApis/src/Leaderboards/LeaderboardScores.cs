using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// A null Results is omitted on write. An absent results field reads back as null rather than
    /// an empty list, so check for null before iterating.
    /// </summary>
    [DataContract(Name = "LeaderboardScores")]
    [Preserve]
    public class LeaderboardScores
    {

        /// <summary>
        /// Gets or Sets Results
        /// </summary>
        [DataMember(Name = "results", EmitDefaultValue = false)]
        [Preserve]
        public List<LeaderboardEntry> Results { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardScores" /> class.
        /// </summary>
        /// <param name="results">results.</param>
        [Preserve]
        public LeaderboardScores(List<LeaderboardEntry> results = null)
        {
            this.Results = results;
        }
    }
}
