using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Results together with the player IDs that had no entry. Either list is null when its field
    /// is absent, and a null list is omitted on write.
    /// </summary>
    [DataContract(Name = "LeaderboardScoresWithNotFoundPlayerIds")]
    [Preserve]
    public class LeaderboardScoresWithNotFoundPlayerIds
    {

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
        /// Initializes a new instance of the <see cref="LeaderboardScoresWithNotFoundPlayerIds" /> class.
        /// </summary>
        /// <param name="results">results.</param>
        /// <param name="entriesNotFoundForPlayerIds">entriesNotFoundForPlayerIds.</param>
        [Preserve]
        public LeaderboardScoresWithNotFoundPlayerIds(List<LeaderboardEntry> results = null, List<string> entriesNotFoundForPlayerIds = null)
        {
            this.Results = results;
            // EntriesNotFoundForPlayerIds may be null even when Results is filled.
            this.EntriesNotFoundForPlayerIds = entriesNotFoundForPlayerIds;
        }
    }
}
