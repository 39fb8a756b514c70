using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Leaderboard entry with its last update time. The constructor rejects a null playerId or
    /// playerName, so deserializing an entry without either one throws.
    /// </summary>
    [DataContract(Name = "LeaderboardEntryWithUpdatedTime")]
    [Preserve]
    public class LeaderboardEntryWithUpdatedTime
    {

        /// <summary>
        /// The updatedTime when a score was last submited or updated through any of the leaderboards API.
        /// </summary>
        /// <value>The updatedTime when a score was last submited or updated through any of the leaderboards API.</value>
        [DataMember(Name = "updatedTime", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public DateTime UpdatedTime { get; set; }

        /// <summary>
        /// The player ID for the leaderboard entry.
        /// </summary>
        /// <value>The player ID for the leaderboard entry.</value>
        [DataMember(Name = "playerId", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string PlayerId { get; set; }

        /// <summary>
        /// The player name for the leaderboard entry.
        /// </summary>
        /// <value>The player name for the leaderboard entry.</value>
        [DataMember(Name = "playerName", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string PlayerName { get; set; }

        /// <summary>
        /// The rank of the leaderboard entry.
        /// </summary>
        /// <value>The rank of the leaderboard entry.</value>
        [DataMember(Name = "rank", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int Rank { get; set; }

        /// <summary>
        /// The score of the leaderboard entry.
        /// </summary>
        /// <value>The score of the leaderboard entry.</value>
        [DataMember(Name = "score", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public double Score { get; set; }

        /// <summary>
        /// The tier the score is in. Returns `null` if tiers are not configured for the leaderboard.
        /// </summary>
        /// <value>The tier the score is in. Returns `null` if tiers are not configured for the leaderboard.</value>
        [DataMember(Name = "tier", EmitDefaultValue = false)]
        [Preserve]
        public string Tier { get; set; }

        /// <summary>
        /// The metadata associated with the leaderboard entry.
        /// </summary>
        /// <value>The metadata associated with the leaderboard entry.</value>
        [DataMember(Name = "metadata", EmitDefaultValue = false)]
        [Preserve]
        public string Metadata { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LeaderboardEntryWithUpdatedTime" /> class.
        /// </summary>
        /// <param name="updatedTime">The updatedTime when a score was last submited or updated through any of the leaderboards API. (required).</param>
        /// <param name="playerId">The player ID for the leaderboard entry. (required).</param>
        /// <param name="playerName">The player name for the leaderboard entry. (required).</param>
        /// <param name="rank">The rank of the leaderboard entry. (required).</param>
        /// <param name="score">The score of the leaderboard entry. (required).</param>
        /// <param name="tier">The tier the score is in. Returns `null` if tiers are not configured for the leaderboard..</param>
        /// <param name="metadata">The metadata associated with the leaderboard entry..</param>
        [Preserve]
        public LeaderboardEntryWithUpdatedTime(DateTime updatedTime = default, string playerId = null, string playerName = null, int rank = 0, double score = 0, string tier = null, string metadata = null)
        {
            // to ensure "playerId" is required (not null)
            if (playerId == null)
            {
                // PlayerId is checked before playerName, so when both are missing only playerId is
                // reported.
                throw new ArgumentNullException("playerId is a required property for LeaderboardEntryWithUpdatedTime and cannot be null");
            }
            else
            {
                this.PlayerId = playerId;
            }
            // to ensure "playerName" is required (not null)
            if (playerName == null)
            {
                throw new ArgumentNullException("playerName is a required property for LeaderboardEntryWithUpdatedTime and cannot be null");
            }
            else
            {
                this.PlayerName = playerName;
            }
            // UpdatedTime, Rank and Score have no check, so an unset UpdatedTime keeps
            // default(DateTime), which is DateTime.MinValue.
            this.UpdatedTime = updatedTime;
            this.Rank = rank;
            this.Score = score;
            this.Tier = tier;
            // Metadata is typed as a string here, while the submit models type it as object.
            this.Metadata = metadata;
        }
    }
}
