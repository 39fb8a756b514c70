using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Matchmaker
{
    /// <summary>
    /// Backfill Ticket Response
    /// </summary>
    [DataContract(Name = "CreateBackfillTicketResponse")]
    [Preserve]
    public class CreateBackfillTicketResponse
    {
        /// <summary>
        /// Ticket Identifier
        /// </summary>
        /// <value>Ticket Identifier</value>
        [DataMember(Name = "id", EmitDefaultValue = false)]
        [Preserve]
        public string Id { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateBackfillTicketResponse" /> class.
        /// </summary>
        /// <param name="id">Ticket Identifier.</param>
        [Preserve]
        public CreateBackfillTicketResponse(string id = default)
        {
            // Id stays null when omitted, and EmitDefaultValue = false then leaves "id" out of the
            // serialized JSON instead of writing null.
            Id = id;
        }
    }
}
