using UnityEngine.Scripting;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Unity.Services.CloudSave.Internal.Http;

namespace Unity.Services.CloudSave.Internal.Models
{
    /// <summary>
    /// A stored key, its value and its metadata. Value is kept as an IDeserializable so the caller
    /// chooses the type to read it as.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [DataContract(Name = "Item")]
    internal class Item
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Item" /> class.
        /// </summary>
        /// <param name="key">The item's key (required).</param>
        /// <param name="value">The item's value, read with GetAs or GetAsString (required).</param>
        /// <param name="writeLock">The write lock of the stored version; pass it back to change exactly this version (required).</param>
        /// <param name="modified">When the item was last changed.</param>
        /// <param name="created">When the item was created.</param>
        [UnityEngine.Scripting.Preserve]
        public Item(string key, object value, string writeLock, ModifiedMetadata modified = default, ModifiedMetadata created = default)
        {
            this.Key = key;
            this.Value = JsonObject.GetNewJsonObjectResponse(value);
            this.WriteLock = writeLock;
            this.Modified = modified;
            this.Created = created;
        }

        /// <summary>
        /// The item's key.
        /// </summary>
        /// <value>The item's key.</value>
        [DataMember(Name = "key", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public string Key { get; }

        /// <summary>
        /// The item's value, read with GetAs or GetAsString.
        /// </summary>
        /// <value>The item's value, read with GetAs or GetAsString.</value>
        [DataMember(Name = "value", IsRequired = true, EmitDefaultValue = true)]
        [Newtonsoft.Json.JsonConverter(typeof(JsonObjectConverter))]
        [UnityEngine.Scripting.Preserve]
        public IDeserializable Value { get; }

        /// <summary>
        /// The write lock of the stored version; pass it back to change exactly this version.
        /// </summary>
        /// <value>The write lock of the stored version; pass it back to change exactly this version.</value>
        [DataMember(Name = "writeLock", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public string WriteLock { get; }

        /// <summary>
        /// When the item was last changed.
        /// </summary>
        /// <value>When the item was last changed.</value>
        [DataMember(Name = "modified", EmitDefaultValue = false)]
        [UnityEngine.Scripting.Preserve]
        public ModifiedMetadata Modified { get; }

        /// <summary>
        /// When the item was created.
        /// </summary>
        /// <value>When the item was created.</value>
        [DataMember(Name = "created", EmitDefaultValue = false)]
        [UnityEngine.Scripting.Preserve]
        public ModifiedMetadata Created { get; }
    }
}
