namespace Unity.Services.Apis.Matchmaker
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using UnityEngine.Scripting;

    /// <summary>
    /// Representation of a backfill ticket.
    /// </summary>
    [DataContract(Name = "BackfillTicket")]
    [Preserve]
    public class BackfillTicket 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BackfillTicket" /> class.
        /// </summary>
        /// <param name="id">Ticket identifier.</param>
        /// <param name="connection">Connection string representing this player to join the session..</param>
        /// <param name="attributes">Attributes passed to the ticket by the client. (mostly used for queuing options) Attributes can not be used for matchmaking..</param>
        /// <param name="properties">Properties of the ticket..</param>
        [Preserve]
        public BackfillTicket(string id = default(string), string connection = default(string), Dictionary<string, object> attributes = default(Dictionary<string, object>), Dictionary<string, byte[]> properties = default(Dictionary<string, byte[]>))
        {
    
            this.Id = id;
            this.Connection = connection;
            this.Attributes = attributes;
            this.Properties = properties;
        }
        
        /// <summary>
        /// Ticket identifier
        /// </summary>
        /// <value>Ticket identifier</value>
        [DataMember(Name = "id", EmitDefaultValue = false)]
        [Preserve]
        public string Id { get; set; }

        /// <summary>
        /// Connection string representing this player to join the session.
        /// </summary>
        /// <value>Connection string representing this player to join the session.</value>
        [DataMember(Name = "connection", EmitDefaultValue = true)]
        [Preserve]
        public string Connection { get; set; }

        /// <summary>
        /// Attributes passed to the ticket by the client. (mostly used for queuing options) Attributes can not be used for matchmaking.
        /// </summary>
        /// <value>Attributes passed to the ticket by the client. (mostly used for queuing options) Attributes can not be used for matchmaking.</value>
        [DataMember(Name = "attributes", EmitDefaultValue = true)]
        [Preserve]
        public Dictionary<string, object> Attributes { get; set; }

        /// <summary>
        /// Properties of the ticket.
        /// </summary>
        /// <value>Properties of the ticket.</value>
        [DataMember(Name = "properties", EmitDefaultValue = true)]
        [Preserve]
        public Dictionary<string, byte[]> Properties { get; set; }
    
    }
}
