using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Carries only updatedTime. Unlike the full entry, its data member omits default values, so an
    /// unset DateTime is not written.
    /// </summary>
    [DataContract(Name = "LeaderboardEntryWithUpdatedTime_allOf")]
    [Preserve]
    public class LeaderboardEntryWithUpdatedTimeAllOf
    {

        /// <summary>
        /// The updatedTime when a score was last submited or updated through any of the leaderboards API.
        /// </summary>
        /// <value>The updatedTime when a score was last submited or updated through any of the leaderboards API.</value>
        [DataMember(Name = "updatedTime", EmitDefaultValue = false)]
        [Preserve]
        public DateTime UpdatedTime { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardEntryWithUpdatedTimeAllOf" /> class.
        /// </summary>
        /// <param name="updatedTime">The updatedTime when a score was last submited or updated through any of the leaderboards API..</param>
        [Preserve]
        public LeaderboardEntryWithUpdatedTimeAllOf(DateTime updatedTime = default)
        {
            // An absent updatedTime reads back as DateTime.MinValue.
            this.UpdatedTime = updatedTime;
        }
    }
}
