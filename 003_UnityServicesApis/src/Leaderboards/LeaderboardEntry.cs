using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// One entry of a leaderboard: a player, their rank and score.
    /// </summary>
    [DataContract(Name = "LeaderboardEntry")]
    [Preserve]
    public class LeaderboardEntry
    {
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
        /// The rank of the leaderboard entry (0 is the top).
        /// </summary>
        /// <value>The rank of the leaderboard entry (0 is the top).</value>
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
        /// The tier the score is in; null when the leaderboard has no tiers.
        /// </summary>
        /// <value>The tier the score is in; null when the leaderboard has no tiers.</value>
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
        /// Initializes a new instance of the <see cref="LeaderboardEntry" /> class.
        /// </summary>
        /// <param name="playerId">The player ID for the leaderboard entry (required).</param>
        /// <param name="playerName">The player name for the leaderboard entry (required).</param>
        /// <param name="rank">The rank of the leaderboard entry (0 is the top) (required).</param>
        /// <param name="score">The score of the leaderboard entry (required).</param>
        /// <param name="tier">The tier the score is in; null when the leaderboard has no tiers.</param>
        /// <param name="metadata">The metadata associated with the leaderboard entry.</param>
        [Preserve]
        public LeaderboardEntry(string playerId = default(string), string playerName = default(string), int rank = default(int), double score = default(double), string tier = default(string), string metadata = default(string))
        {
            // to ensure "playerId" is required (not null)
            if (playerId == null)
            {
                throw new ArgumentNullException("playerId is a required property for LeaderboardEntry and cannot be null");
            }
            this.PlayerId = playerId;
            // to ensure "playerName" is required (not null)
            if (playerName == null)
            {
                throw new ArgumentNullException("playerName is a required property for LeaderboardEntry and cannot be null");
            }
            this.PlayerName = playerName;
            this.Rank = rank;
            this.Score = score;
            this.Tier = tier;
            this.Metadata = metadata;
        }
    }
}
