using UnityEngine.Scripting;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Unity.Services.CloudSave.Internal.Http;

namespace Unity.Services.CloudSave.Internal.Models
{
    /// <summary>
    /// The validation failures of one field of one key of a batch.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [DataContract(Name = "BatchValidationErrorBody")]
    internal class BatchValidationErrorBody
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BatchValidationErrorBody" /> class.
        /// </summary>
        /// <param name="key">The key that failed (required).</param>
        /// <param name="field">The field that failed validation (required).</param>
        /// <param name="messages">Why the field failed (required).</param>
        [UnityEngine.Scripting.Preserve]
        public BatchValidationErrorBody(string key, string field, List<string> messages)
        {
            this.Key = key;
            this.Field = field;
            this.Messages = messages;
        }

        /// <summary>
        /// The key that failed.
        /// </summary>
        /// <value>The key that failed.</value>
        [DataMember(Name = "key", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public string Key { get; }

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
