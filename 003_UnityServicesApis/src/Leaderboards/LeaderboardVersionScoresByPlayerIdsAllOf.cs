using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Carries only the version, which is null when absent and omitted on write.
    /// </summary>
    [DataContract(Name = "LeaderboardVersionScoresByPlayerIds_allOf")]
    [Preserve]
    public class LeaderboardVersionScoresByPlayerIdsAllOf
    {

        /// <summary>
        /// Gets or Sets Version
        /// </summary>
        [DataMember(Name = "version", EmitDefaultValue = false)]
        [Preserve]
        public LeaderboardVersion _Version { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardVersionScoresByPlayerIdsAllOf" /> class.
        /// </summary>
        /// <param name="version">version.</param>
        [Preserve]
        public LeaderboardVersionScoresByPlayerIdsAllOf(LeaderboardVersion version = null)
        {
            this._Version = version;
        }
    }
}
