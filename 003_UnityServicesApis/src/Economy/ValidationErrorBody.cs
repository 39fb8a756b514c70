using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using UnityEngine.Scripting;
using Formatting = Newtonsoft.Json.Formatting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// ValidationErrorBody
    /// </summary>
    [DataContract(Name = "validation-error-body")]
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
        public ValidationErrorBody(string field = default(string), List<string> messages = default(List<string>))
        {
            // to ensure "field" is required (not null)
            if (field == null)
            {
                // Field is checked first, so when both arguments are null this is the exception
                // raised.
                throw new ArgumentNullException("field is a required property for ValidationErrorBody and cannot be null");
            }
            this.Field = field;
            // to ensure "messages" is required (not null)
            if (messages == null)
            {
                // Only null is refused. An empty list is accepted, and a null entry inside the
                // list is not checked.
                throw new ArgumentNullException("messages is a required property for ValidationErrorBody and cannot be null");
            }
            // The caller's list is stored as is, not copied, so later changes to it show here.
            this.Messages = messages;
        }
    }
}
