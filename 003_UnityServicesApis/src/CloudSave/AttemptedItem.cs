using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// Represents an item that was part of a batch operation that failed to process. Contains the information for the item key, its value, and the write lock if the batch operation was based on write locks.
    /// </summary>
    [DataContract(Name = "AttemptedItem")]
    [Preserve]
    public class AttemptedItem
    {
        /// <summary>
        /// Gets or Sets Key
        /// </summary>
        [DataMember(Name="key", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string Key { get; set; }

        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        [DataMember(Name="value", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public object Value { get; set; }

        /// <summary>
        /// Gets or Sets WriteLock
        /// </summary>
        [DataMember(Name="writeLock", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string WriteLock { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AttemptedItem" /> class.
        /// </summary>
        /// <param name="key">key (required).</param>
        /// <param name="value">value (required).</param>
        /// <param name="writeLock">writeLock (required).</param>
        [Preserve]
        public AttemptedItem(string key = null, object value = null, string writeLock = null)
        {
            // to ensure "key" is required (not null)
            if (key == null)
            {
                throw new ArgumentNullException("key is a required property for AttemptedItem and cannot be null");
            }

            this.Key = key;
            // to ensure "value" is required (not null)
            if (value == null)
            {
                throw new ArgumentNullException("value is a required property for AttemptedItem and cannot be null");
            }

            this.Value = value;
            // to ensure "writeLock" is required (not null)
            if (writeLock == null)
            {
                throw new ArgumentNullException("writeLock is a required property for AttemptedItem and cannot be null");
            }

            this.WriteLock = writeLock;
        }
    }
}
