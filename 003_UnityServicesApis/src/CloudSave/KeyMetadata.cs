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
    /// KeyMetadata
    /// </summary>
    [DataContract(Name = "KeyMetadata")]
    [Preserve]
    public class KeyMetadata
    {
        /// <summary>
        /// Gets or Sets Key
        /// </summary>
        [DataMember(Name = "key", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Key { get; set; }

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
        /// Initializes a new instance of the <see cref="KeyMetadata" /> class.
        /// </summary>
        /// <param name="key">key.</param>
        /// <param name="writeLock">writeLock.</param>
        /// <param name="modified">modified.</param>
        [Preserve]
        public KeyMetadata(string key = null, string writeLock = null, ModifiedMetadata modified = null)
        {
            // to ensure "key" is required (not null)
            if (key == null)
            {
                // The message string is passed as the parameter name, so it appears in the
                // exception's ParamName.
                throw new ArgumentNullException("key is a required property for KeyMetadata and cannot be null");
            }
            // The checks run in parameter order: key, writeLock, modified. When several are null,
            // the first missing one is reported.
            Key = key;
            // to ensure "writeLock" is required (not null)
            if (writeLock == null)
            {
                throw new ArgumentNullException("writeLock is a required property for KeyMetadata and cannot be null");
            }
            // An empty writeLock passes, since only null is rejected.
            WriteLock = writeLock;
            // to ensure "modified" is required (not null)
            if (modified == null)
            {
                throw new ArgumentNullException("modified is a required property for KeyMetadata and cannot be null");
            }
            // Unlike Item and FileItem, key metadata carries no Created timestamp and no value,
            // only the modification time.
            Modified = modified;
        }
    }

}
