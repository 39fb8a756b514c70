using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Leaderboard scores that belong to leaderboard versions that were active within a specified period.
    /// </summary>
    [DataContract(Name = "LeaderboardVersionRange")]
    [Preserve]
    public class LeaderboardVersionRange
    {

        /// <summary>
        /// Gets or Sets Version
        /// </summary>
        [DataMember(Name = "version", EmitDefaultValue = false)]
        [Preserve]
        public LeaderboardVersion _Version { get; set; }

        /// <summary>
        /// Gets or Sets Results
        /// </summary>
        [DataMember(Name = "results", EmitDefaultValue = false)]
        [Preserve]
        public List<LeaderboardEntry> Results { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardVersionRange" /> class.
        /// </summary>
        /// <param name="version">version.</param>
        /// <param name="results">results.</param>
        [Preserve]
        public LeaderboardVersionRange(LeaderboardVersion version = null, List<LeaderboardEntry> results = null)
        {
            this._Version = version;
            // The results list is stored by reference.
            this.Results = results;
        }
    }
}
