using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Matchmaker
{
    /// <summary>
    /// Contains comprehensive information about a matchmaking event. Represents the data back to the originating caller. Unity Gaming Service uses the MatchId field as the Allocation Identifier.
    /// </summary>
    [DataContract(Name = "MatchmakingResults")]
    [Preserve]
    public class MatchmakingResults
    {
        /// <summary>
        /// Gets or Sets MatchProperties
        /// </summary>
        [DataMember(Name = "matchProperties", EmitDefaultValue = false)]
        [Preserve]
        public MatchProperties MatchProperties { get; set; }

        /// <summary>
        /// Gets or Sets GeneratorName
        /// </summary>
        [DataMember(Name = "generatorName", EmitDefaultValue = true)]
        [Preserve]
        public string GeneratorName { get; set; }

        /// <summary>
        /// Gets or Sets QueueName
        /// </summary>
        [DataMember(Name = "queueName", EmitDefaultValue = true)]
        [Preserve]
        public string QueueName { get; set; }

        /// <summary>
        /// Gets or Sets PoolName
        /// </summary>
        [DataMember(Name = "poolName", EmitDefaultValue = true)]
        [Preserve]
        public string PoolName { get; set; }

        /// <summary>
        /// Gets or Sets EnvironmentId
        /// </summary>
        [DataMember(Name = "environmentId", EmitDefaultValue = true)]
        [Preserve]
        public string EnvironmentId { get; set; }

        /// <summary>
        /// Gets or Sets BackfillTicketId
        /// </summary>
        [DataMember(Name = "backfillTicketId", EmitDefaultValue = true)]
        [Preserve]
        public string BackfillTicketId { get; set; }

        /// <summary>
        /// Gets or Sets MatchId
        /// </summary>
        [DataMember(Name = "matchId", EmitDefaultValue = true)]
        [Preserve]
        public string MatchId { get; set; }

        /// <summary>
        /// Gets or Sets PoolId
        /// </summary>
        [DataMember(Name = "poolId", EmitDefaultValue = true)]
        [Preserve]
        public string PoolId { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MatchmakingResults" /> class.
        /// </summary>
        /// <param name="matchProperties">matchProperties.</param>
        /// <param name="generatorName">generatorName.</param>
        /// <param name="queueName">queueName.</param>
        /// <param name="poolName">poolName.</param>
        /// <param name="environmentId">environmentId.</param>
        /// <param name="backfillTicketId">backfillTicketId.</param>
        /// <param name="matchId">matchId.</param>
        /// <param name="poolId">poolId.</param>
        [Preserve]
        public MatchmakingResults(MatchProperties matchProperties = default, string generatorName = default, string queueName = default, string poolName = default, string environmentId = default, string backfillTicketId = default, string matchId = default, string poolId = default)
        {
            // No argument is checked, so any member may be null. A null MatchProperties is dropped
            // from JSON. Each string member is still written, as an explicit null, because
            // EmitDefaultValue is true.
            this.MatchProperties = matchProperties;
            this.GeneratorName = generatorName;
            this.QueueName = queueName;
            this.PoolName = poolName;
            this.EnvironmentId = environmentId;
            this.BackfillTicketId = backfillTicketId;
            // The class summary says MatchId is used as the allocation identifier. It is stored
            // unchanged, and a null is still serialized as "matchId": null.
            this.MatchId = matchId;
            this.PoolId = poolId;
        }
    }
}
