using Newtonsoft.Json;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Request body for submitting a score. Preserve on the type and its members keeps Unity's code
    /// stripping from removing them, since the serializer reaches them only through reflection.
    /// </summary>
    [DataContract(Name = "AddLeaderboardScore")]
    [Preserve]
    public class AddLeaderboardScore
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
        /// The ID of the leaderboard version to add the score to. If the ID is not specified, the score is added to the active leaderboard version.
        /// </summary>
        /// <value>The ID of the leaderboard version to add the score to. If the ID is not specified, the score is added to the active leaderboard version.</value>
        [DataMember(Name = "versionId", EmitDefaultValue = false)]
        [Preserve]
        public string VersionId { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddLeaderboardScore" /> class.
        /// </summary>
        /// <param name="score">The score associated with the leaderboard entry. (default to 0).</param>
        /// <param name="metadata">Custom JSON that can store application-specific score metadata..</param>
        /// <param name="versionId">The ID of the leaderboard version to add the score to. If the ID is not specified, the score is added to the active leaderboard version..</param>
        [Preserve]
        public AddLeaderboardScore(double score = 0, object metadata = null, string versionId = null)
        {
            // Score is written even when it is 0, because its data member emits default values.
            Score = score;
            Metadata = metadata;
            // A null VersionId is left out of the JSON, which sends the score to the active
            // version.
            VersionId = versionId;
        }
    }
}
