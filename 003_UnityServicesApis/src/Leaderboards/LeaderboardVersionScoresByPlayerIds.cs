using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Version results plus the player IDs that had no entry. Each of the three members is null
    /// when its field is absent and is omitted on write when null.
    /// </summary>
    [DataContract(Name = "LeaderboardVersionScoresByPlayerIds")]
    [Preserve]
    public class LeaderboardVersionScoresByPlayerIds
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
        /// Gets or Sets EntriesNotFoundForPlayerIds
        /// </summary>
        [DataMember(Name = "entriesNotFoundForPlayerIds", EmitDefaultValue = false)]
        [Preserve]
        public List<string> EntriesNotFoundForPlayerIds { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardVersionScoresByPlayerIds" /> class.
        /// </summary>
        /// <param name="version">version.</param>
        /// <param name="results">results.</param>
        /// <param name="entriesNotFoundForPlayerIds">entriesNotFoundForPlayerIds.</param>
        [Preserve]
        public LeaderboardVersionScoresByPlayerIds(LeaderboardVersion version = null, List<LeaderboardEntry> results = null, List<string> entriesNotFoundForPlayerIds = null)
        {
            this._Version = version;
            this.Results = results;
            // The not-found list can be filled while Results is null or empty.
            this.EntriesNotFoundForPlayerIds = entriesNotFoundForPlayerIds;
        }
    }
}
