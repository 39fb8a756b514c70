using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Matchmaker
{
    /// <summary>
    /// Request body for Create Ticket request. 
    /// </summary>
    [DataContract(Name = "CreateTicketRequest")]
    [Preserve]
    public class CreateTicketRequest
    {
        /// <summary>
        /// The name of the matchmaking queue for this ticket.
        /// </summary>
        /// <value>The name of the matchmaking queue for this ticket.</value>
        [DataMember(Name = "queueName", EmitDefaultValue = true)]
        [Preserve]
        public string QueueName { get; set; }

        /// <summary>
        /// Indicates the attributes to be stored for this ticket.
        /// </summary>
        /// <value>Indicates the attributes to be stored for this ticket.</value>
        [DataMember(Name = "attributes", EmitDefaultValue = true)]
        [Preserve]
        public Dictionary<string, object> Attributes { get; set; }

        /// <summary>
        /// Players in this ticket.
        /// </summary>
        /// <value>Players in this ticket.</value>
        [DataMember(Name = "players", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<Player> Players { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateTicketRequest" /> class.
        /// </summary>
        /// <param name="queueName">The name of the matchmaking queue for this ticket..</param>
        /// <param name="attributes">Indicates the attributes to be stored for this ticket..</param>
        /// <param name="players">Players in this ticket. (required).</param>
        [Preserve]
        public CreateTicketRequest(string queueName = default, Dictionary<string, object> attributes = default, List<Player> players = default)
        {
            // to ensure "players" is required (not null)
            if (players == null)
            {
                // Only players is checked. An empty list passes, and a null queueName or
                // attributes is accepted. Those two are then written as explicit nulls, since
                // EmitDefaultValue is true.
                throw new System.ArgumentNullException("players is a required property for CreateTicketRequest and cannot be null");
            }
            // The caller's list is stored by reference, not copied, so later changes to it show up
            // in this request.
            this.Players = players;
            this.QueueName = queueName;
            this.Attributes = attributes;
        }
    }
}
