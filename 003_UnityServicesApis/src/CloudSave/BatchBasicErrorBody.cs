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
    /// Represents an entity that a batch operation failed to process. Contains the information for the item key that that the operation that failed.
    /// </summary>
    [DataContract(Name = "BatchBasicErrorBody")]
    [Preserve]
    public class BatchBasicErrorBody
    {
        /// <summary>
        /// The list of validation messages.
        /// </summary>
        /// <value>The list of validation messages.</value>
        [DataMember(Name="messages", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public List<string> Messages { get; set; }

        /// <summary>
        /// The item key that the batch operation failed to process.
        /// </summary>
        /// <value>The item key that the batch operation failed to process.</value>
        [DataMember(Name="key", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string Key { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BatchBasicErrorBody" /> class.
        /// </summary>
        /// <param name="messages">The list of validation messages. (required).</param>
        /// <param name="key">The item key that the batch operation failed to process. (required).</param>
        [Preserve]
        public BatchBasicErrorBody(List<string> messages = null, string key = null)
        {
            // to ensure "messages" is required (not null)
            if (messages == null)
            {
                throw new ArgumentNullException("messages is a required property for BatchBasicErrorBody and cannot be null");
            }

            this.Messages = messages;
            // to ensure "key" is required (not null)
            if (key == null)
            {
                throw new ArgumentNullException("key is a required property for BatchBasicErrorBody and cannot be null");
            }

            this.Key = key;
        }
    }
}
