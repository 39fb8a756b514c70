using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{ 
    /// <summary>
    /// v1_Validation_error_body
    /// </summary>
    [DataContract(Name = "ValidationErrorBody")]
    [Preserve]
    public class ValidationErrorBody
    { 
        /// <summary>
        /// Gets or Sets Field
        /// </summary>
        [DataMember(Name = "field", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Field { get; set; }
        /// <summary>
        /// Gets or Sets Messages
        /// </summary>
        [DataMember(Name = "messages", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<string> Messages { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationErrorBody" /> class.
        /// </summary>
        /// <param name="field">field (required).</param>
        /// <param name="messages">messages (required).</param>
        [Preserve]
        public ValidationErrorBody(string field = default, List<string> messages = default)
        {
            // to ensure "field" is required (not null)
            if (field == null)
            {
                throw new ArgumentNullException("field is a required property for ValidationErrorBody and cannot be null");
            }
            this.Field = field;
            // to ensure "messages" is required (not null)
            if (messages == null)
            {
                throw new ArgumentNullException("messages is a required property for ValidationErrorBody and cannot be null");
            }
            this.Messages = messages;
        }
    }

}
