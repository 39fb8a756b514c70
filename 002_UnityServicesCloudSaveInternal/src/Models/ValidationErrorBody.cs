using UnityEngine.Scripting;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Unity.Services.CloudSave.Internal.Http;

namespace Unity.Services.CloudSave.Internal.Models
{
    /// <summary>
    /// The validation failures of one request field.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [DataContract(Name = "ValidationErrorBody")]
    internal class ValidationErrorBody
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationErrorBody" /> class.
        /// </summary>
        /// <param name="field">The field that failed validation (required).</param>
        /// <param name="messages">Why the field failed (required).</param>
        [UnityEngine.Scripting.Preserve]
        public ValidationErrorBody(string field, List<string> messages)
        {
            this.Field = field;
            this.Messages = messages;
        }

        /// <summary>
        /// The field that failed validation.
        /// </summary>
        /// <value>The field that failed validation.</value>
        [DataMember(Name = "field", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public string Field { get; }

        /// <summary>
        /// Why the field failed.
        /// </summary>
        /// <value>Why the field failed.</value>
        [DataMember(Name = "messages", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public List<string> Messages { get; }
    }
}
