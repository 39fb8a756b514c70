using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Holds only the results list, with the same null handling as LeaderboardScores.
    /// </summary>
    [DataContract(Name = "LeaderboardScores_allOf")]
    [Preserve]
    public class LeaderboardScoresAllOf
    {

        /// <summary>
        /// Gets or Sets Results
        /// </summary>
        [DataMember(Name = "results", EmitDefaultValue = false)]
        [Preserve]
        public List<LeaderboardEntry> Results { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardScoresAllOf" /> class.
        /// </summary>
        /// <param name="results">results.</param>
        [Preserve]
        public LeaderboardScoresAllOf(List<LeaderboardEntry> results = null)
        {
            this.Results = results;
        }
    }
}
