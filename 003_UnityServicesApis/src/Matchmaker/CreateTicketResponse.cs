using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Matchmaker
{
    /// <summary>
    /// The response object for a Create Matchmaking Ticket request.
    /// </summary>
    [DataContract(Name = "CreateTicketResponse")]
    [Preserve]
    public class CreateTicketResponse
    {
        /// <summary>
        /// The identifier of the created ticket.
        /// </summary>
        /// <value>The identifier of the created ticket.</value>
        [DataMember(Name = "id", EmitDefaultValue = false)]
        [Preserve]
        public string Id { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateTicketResponse" /> class.
        /// </summary>
        /// <param name="id">The identifier of the created ticket..</param>
        [Preserve]
        public CreateTicketResponse(string id = default)
        {
            // No check is made. A null Id is left out of the serialized JSON entirely, because
            // EmitDefaultValue is false.
            Id = id;
        }
    }
}
