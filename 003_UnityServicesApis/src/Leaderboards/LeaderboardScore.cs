using Newtonsoft.Json;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Same as AddLeaderboardScore without a version ID. Score is always written, even when 0, and
    /// a null Metadata is omitted.
    /// </summary>
    [DataContract(Name = "LeaderboardScore")]
    [Preserve]
    public class LeaderboardScore
    {

        /// <summary>
        /// The score associated with the leaderboard entry.
        /// </summary>
        /// <value>The score associated with the leaderboard entry.</value>
        [DataMember(Name = "score", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public double Score { get; set; }

        /// <summary>
        /// Custom JSON that can store application-specific score metadata.
        /// </summary>
        /// <value>Custom JSON that can store application-specific score metadata.</value>
        [DataMember(Name = "metadata", EmitDefaultValue = false)]
        [Preserve]
        public object Metadata { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardScore" /> class.
        /// </summary>
        /// <param name="score">The score associated with the leaderboard entry. (default to 0).</param>
        /// <param name="metadata">Custom JSON that can store application-specific score metadata..</param>
        [Preserve]
        public LeaderboardScore(double score = 0, object metadata = null)
        {
            Score = score;
            // Metadata is an object, so any serializable value is written as nested JSON according
            // to its runtime type.
            Metadata = metadata;
        }
    }
}
