using UnityEngine.Scripting;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Unity.Services.CloudSave.Internal.Http;

namespace Unity.Services.CloudSave.Internal.Models
{
    /// <summary>
    /// The failure of one key of a batch.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [DataContract(Name = "BatchBasicErrorBody")]
    internal class BatchBasicErrorBody
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BatchBasicErrorBody" /> class.
        /// </summary>
        /// <param name="key">The key that failed (required).</param>
        /// <param name="messages">Why the key failed (required).</param>
        [UnityEngine.Scripting.Preserve]
        public BatchBasicErrorBody(string key, List<string> messages)
        {
            this.Key = key;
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
        /// Why the key failed.
        /// </summary>
        /// <value>Why the key failed.</value>
        [DataMember(Name = "messages", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public List<string> Messages { get; }
    }
}
