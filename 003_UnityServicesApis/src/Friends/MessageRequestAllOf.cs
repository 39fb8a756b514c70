using System;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Friends
{ 
    /// <summary>
    /// MessageRequestAllOf
    /// </summary>
    [DataContract(Name = "MessageRequest_allOf")]
    [Preserve]
    public class MessageRequestAllOf 
    {
        /// <summary>
        /// Gets or Sets Message
        /// </summary>
        [DataMember(Name = "message", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public Object Message { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageRequestAllOf" /> class.
        /// </summary>
        /// <param name="message">message (required).</param>
        [Preserve]
        public MessageRequestAllOf(Object message = default)
        {
            // to ensure "message" is required (not null)
            if (message == null) {
                throw new ArgumentNullException("message is a required property for MessageRequestAllOf and cannot be null");
            }
            this.Message = message;
        }
    }
}
