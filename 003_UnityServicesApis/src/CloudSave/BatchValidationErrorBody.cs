using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// Represents a validation error against a batch operation. Contains the information for the field that failed validation, validation messages that give more information about the validation failure, and the item key that that caused the validation error with respect to the batch operation.
    /// </summary>
    [DataContract(Name = "BatchValidationErrorBody")]
    [Preserve]
    public class BatchValidationErrorBody
    {
        /// <summary>
        /// The field that failed validation.
        /// </summary>
        /// <value>The field that failed validation.</value>
        [DataMember(Name="field", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string Field { get; set; }

        /// <summary>
        /// The list of validation messages.
        /// </summary>
        /// <value>The list of validation messages.</value>
        [DataMember(Name="messages", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public List<string> Messages { get; set; }

        /// <summary>
        /// The item key where the field validation failed as part of a batch operation.
        /// </summary>
        /// <value>The item key where the field validation failed as part of a batch operation.</value>
        [DataMember(Name="key", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string Key { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BatchValidationErrorBody" /> class.
        /// </summary>
        /// <param name="field">The field that failed validation. (required).</param>
        /// <param name="messages">The list of validation messages. (required).</param>
        /// <param name="key">The item key where the field validation failed as part of a batch operation. (required).</param>
        [Preserve]
        public BatchValidationErrorBody(string field = null, List<string> messages = null, string key = null)
        {
            // to ensure "field" is required (not null)
            if (field == null)
            {
                throw new ArgumentNullException("field is a required property for BatchValidationErrorBody and cannot be null");
            }

            this.Field = field;
            // to ensure "messages" is required (not null)
            if (messages == null)
            {
                throw new ArgumentNullException("messages is a required property for BatchValidationErrorBody and cannot be null");
            }

            this.Messages = messages;
            // to ensure "key" is required (not null)
            if (key == null)
            {
                throw new ArgumentNullException("key is a required property for BatchValidationErrorBody and cannot be null");
            }

            this.Key = key;
        }
    }
}
