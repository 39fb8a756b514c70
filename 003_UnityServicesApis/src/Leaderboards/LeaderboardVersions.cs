using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// The archived versions of a leaderboard.
    /// </summary>
    [DataContract(Name = "LeaderboardVersions")]
    [Preserve]
    public class LeaderboardVersions
    {
        /// <summary>
        /// The versions, newest first.
        /// </summary>
        /// <value>The versions, newest first.</value>
        [DataMember(Name = "results", EmitDefaultValue = true)]
        [Preserve]
        public List<LeaderboardVersion> Results { get; set; }

        /// <summary>
        /// When the leaderboard is next reset, if it resets on a schedule.
        /// </summary>
        /// <value>When the leaderboard is next reset, if it resets on a schedule.</value>
        [DataMember(Name = "nextReset", EmitDefaultValue = false)]
        [Preserve]
        public DateTime? NextReset { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardVersions" /> class.
        /// </summary>
        /// <param name="results">The versions, newest first.</param>
        /// <param name="nextReset">When the leaderboard is next reset, if it resets on a schedule.</param>
        [Preserve]
        public LeaderboardVersions(List<LeaderboardVersion> results = default(List<LeaderboardVersion>), DateTime? nextReset = default(DateTime?))
        {
            this.Results = results;
            this.NextReset = nextReset;
        }
    }
}
