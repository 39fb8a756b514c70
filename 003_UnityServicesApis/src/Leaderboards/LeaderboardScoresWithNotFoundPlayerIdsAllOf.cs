/*
 * Models a response fragment that holds only the requested player IDs for which no leaderboard
 * entry was found, mapped to JSON through data-contract attributes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Carries only the entriesNotFoundForPlayerIds member; LeaderboardScoresWithNotFoundPlayerIds
    /// pairs the same member with results.
    /// </summary>
    [DataContract(Name = "LeaderboardScoresWithNotFoundPlayerIds_allOf")]
    [Preserve]
    public class LeaderboardScoresWithNotFoundPlayerIdsAllOf
    {

        /// <summary>
        /// Gets or Sets EntriesNotFoundForPlayerIds
        /// </summary>
        [DataMember(Name = "entriesNotFoundForPlayerIds", EmitDefaultValue = false)]
        [Preserve]
        public List<string> EntriesNotFoundForPlayerIds { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardScoresWithNotFoundPlayerIdsAllOf" /> class.
        /// </summary>
        /// <param name="entriesNotFoundForPlayerIds">entriesNotFoundForPlayerIds.</param>
        [Preserve]
        public LeaderboardScoresWithNotFoundPlayerIdsAllOf(List<string> entriesNotFoundForPlayerIds = null)
        {
            // The list reference is kept as passed, so a null stays null, and with
            // EmitDefaultValue false the member is then left out of serialized JSON.
            this.EntriesNotFoundForPlayerIds = entriesNotFoundForPlayerIds;
        }
    }
}
