using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// A null list is left out of the JSON, while an empty list is still written as an empty array.
    /// </summary>
    [DataContract(Name = "LeaderboardPlayerIds")]
    [Preserve]
    public class LeaderboardPlayerIds
    {

        /// <summary>
        /// An array of a player&#39;s IDs.
        /// </summary>
        /// <value>An array of a player&#39;s IDs.</value>
        [DataMember(Name = "playerIds", EmitDefaultValue = false)]
        [Preserve]
        public List<string> PlayerIds { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardPlayerIds" /> class.
        /// </summary>
        /// <param name="playerIds">An array of a player&#39;s IDs..</param>
        [Preserve]
        public LeaderboardPlayerIds(List<string> playerIds = null)
        {
            // The caller's list is stored by reference, so later changes to it show up in this
            // object.
            this.PlayerIds = playerIds;
        }
    }
}
