using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// Item
    /// </summary>
    [DataContract(Name = "Item")]
    [Preserve]
    public class Item
    {
        /// <summary>
        /// Gets or Sets Key
        /// </summary>
        [DataMember(Name = "key", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Key { get; set; }

        /// <summary>
        /// Gets or Sets Value
        /// </summary>
        [DataMember(Name = "value", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public Object Value { get; set; }

        /// <summary>
        /// Gets or Sets WriteLock
        /// </summary>
        [DataMember(Name = "writeLock", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string WriteLock { get; set; }

        /// <summary>
        /// Gets or Sets Modified
        /// </summary>
        [DataMember(Name = "modified", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public ModifiedMetadata Modified { get; set; }

        /// <summary>
        /// Gets or Sets Created
        /// </summary>
        [DataMember(Name = "created", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public ModifiedMetadata Created { get; set; }



        /// <summary>
        /// Initializes a new instance of the <see cref="Item" /> class.
        /// </summary>
        /// <param name="key">key.</param>
        /// <param name="value">value.</param>
        /// <param name="writeLock">writeLock.</param>
        /// <param name="modified">modified.</param>
        /// <param name="created">created.</param>
        [Preserve]
        public Item(string key = null, Object value = null, string writeLock = null, ModifiedMetadata modified = null, ModifiedMetadata created = null)
        {
            // to ensure "key" is required (not null)
            if (key == null)
            {
                // The message string is passed as the parameter name, so it appears in the
                // exception's ParamName.
                throw new ArgumentNullException("key is a required property for Item and cannot be null");
            }
            // The checks run in parameter order: key, value, writeLock, modified, created. When
            // several are null, the first missing one is reported.
            Key = key;
            // to ensure "value" is required (not null)
            if (value == null)
            {
                throw new ArgumentNullException("value is a required property for Item and cannot be null");
            }
            // Value is typed as Object, so any non-null value passes. When it comes from JSON
            // through Newtonsoft, nested objects and arrays arrive as JToken instances rather than
            // typed models.
            Value = value;
            // to ensure "writeLock" is required (not null)
            if (writeLock == null)
            {
                throw new ArgumentNullException("writeLock is a required property for Item and cannot be null");
            }
            WriteLock = writeLock;
            // to ensure "modified" is required (not null)
            if (modified == null)
            {
                throw new ArgumentNullException("modified is a required property for Item and cannot be null");
            }
            // Both timestamps are required objects, but each one's Date may still be null.
            Modified = modified;
            // to ensure "created" is required (not null)
            if (created == null)
            {
                throw new ArgumentNullException("created is a required property for Item and cannot be null");
            }
            Created = created;
        }
    }

}
