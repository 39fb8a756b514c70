namespace Unity.Services.Apis.Matchmaker
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using UnityEngine.Scripting;

    /// <summary>
    /// Request data for backfill ticket creation.
    /// </summary>
    [DataContract(Name = "CreateBackfillTicketRequest")]
    [Preserve]
    public class CreateBackfillTicketRequest 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CreateBackfillTicketRequest" /> class.
        /// </summary>
        /// <param name="queueName">The name of the queue that this ticket will be forwarded to. If omitted, no forwarding will occur..</param>
        /// <param name="connection">Connection string representing this player to join the session. (required).</param>
        /// <param name="attributes">Attributes passed to the ticket by the client. (mostly used for queueing options).</param>
        /// <param name="poolId">Matchmaker pool id.  This is inferred from the project id..</param>
        /// <param name="properties">Data of the ticket. (required).</param>
        /// <param name="matchId">matchId.</param>
        [Preserve]
        public CreateBackfillTicketRequest(string queueName = default(string), string connection = default(string), Dictionary<string, object> attributes = default(Dictionary<string, object>), string poolId = default(string), Dictionary<string, byte[]> properties = default(Dictionary<string, byte[]>), string matchId = default(string))
        {
            // to ensure "connection" is required (not null)
            if (connection == null)
            {
                throw new ArgumentNullException("connection is a required property for CreateBackfillTicketRequest and cannot be null");
            }
            this.Connection = connection;
            this.Properties = properties;
            this.QueueName = queueName;
            this.Attributes = attributes;
            this.PoolId = poolId;
            this.MatchId = matchId;
        }
        
        /// <summary>
        /// The name of the queue that this ticket will be forwarded to. If omitted, no forwarding will occur.
        /// </summary>
        /// <value>The name of the queue that this ticket will be forwarded to. If omitted, no forwarding will occur.</value>
        [DataMember(Name = "queueName", EmitDefaultValue = true)]
        [Preserve]
        public string QueueName { get; set; }

        /// <summary>
        /// Connection string representing this player to join the session.
        /// </summary>
        /// <value>Connection string representing this player to join the session.</value>
        [DataMember(Name = "connection", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Connection { get; set; }

        /// <summary>
        /// Attributes passed to the ticket by the client. (mostly used for queueing options)
        /// </summary>
        /// <value>Attributes passed to the ticket by the client. (mostly used for queueing options)</value>
        [DataMember(Name = "attributes", EmitDefaultValue = true)]
        [Preserve]
        public Dictionary<string, object> Attributes { get; set; }

        /// <summary>
        /// Matchmaker pool id.  This is inferred from the project id.
        /// </summary>
        /// <value>Matchmaker pool id.  This is inferred from the project id.</value>
        [DataMember(Name = "poolId", EmitDefaultValue = true)]
        [Preserve]
        public string PoolId { get; set; }

        /// <summary>
        /// Data of the ticket.
        /// </summary>
        /// <value>Data of the ticket.</value>
        [DataMember(Name = "properties", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public Dictionary<string, byte[]> Properties { get; set; }

        /// <summary>
        /// Gets or Sets MatchId
        /// </summary>
        [DataMember(Name = "matchId", EmitDefaultValue = true)]
        [Preserve]
        public string MatchId { get; set; }
    
    }
}
