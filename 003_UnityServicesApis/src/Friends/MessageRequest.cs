using System;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Friends
{ 
    /// <summary>
    /// MessageRequest
    /// </summary>
    [DataContract(Name = "MessageRequest")]
    [Preserve]
    public class MessageRequest 
    {
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Id { get; set; }

        /// <summary>
        /// Gets or Sets Message
        /// </summary>
        [DataMember(Name = "message", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public Object Message { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageRequest" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="message">message (required).</param>
        [Preserve]
        public MessageRequest(string id = default, Object message = default)
        {
            // to ensure "id" is required (not null)
            if (id == null) {
                throw new ArgumentNullException("id is a required property for MessageRequest and cannot be null");
            }
            this.Id = id;
            // to ensure "message" is required (not null)
            if (message == null) {
                throw new ArgumentNullException("message is a required property for MessageRequest and cannot be null");
            }
            this.Message = message;
        }
    }
}
