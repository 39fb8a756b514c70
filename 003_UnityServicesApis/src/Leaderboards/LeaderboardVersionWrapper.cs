using System;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Wraps a single leaderboard version under the "version" key. A null version is left out when
    /// serialized.
    /// </summary>
    [DataContract(Name = "LeaderboardVersionWrapper")]
    [Preserve]
    public class LeaderboardVersionWrapper
    {
        /// <summary>
        /// Gets or Sets Version
        /// </summary>
        [DataMember(Name = "version", EmitDefaultValue = false)]
        [Preserve]
        public LeaderboardVersion _Version { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardVersionWrapper" /> class.
        /// </summary>
        /// <param name="version">version.</param>
        [Preserve]
        public LeaderboardVersionWrapper(LeaderboardVersion version = null)
        {
            // No check is made, so null is accepted.
            this._Version = version;
        }
    }
}
