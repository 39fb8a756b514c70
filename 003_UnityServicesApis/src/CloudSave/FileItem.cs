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
    /// FileItem
    /// </summary>
    [DataContract(Name = "FileItem")]
    [Preserve]
    public class FileItem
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
        /// Gets or Sets Created
        /// </summary>
        [DataMember(Name = "created", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public ModifiedMetadata Created { get; set; }

        /// <summary>
        /// Gets or Sets ContentType
        /// </summary>
        [DataMember(Name = "contentType", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string ContentType { get; set; }

        /// <summary>
        /// Gets or Sets Size
        /// </summary>
        [DataMember(Name = "size", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public long Size { get; set; }



        /// <summary>
        /// Initializes a new instance of the <see cref="FileItem" /> class.
        /// </summary>
        /// <param name="key">key.</param>
        /// <param name="writeLock">writeLock.</param>
        /// <param name="modified">modified.</param>
        /// <param name="created">created.</param>
        /// <param name="contentType">contentType.</param>
        /// <param name="size">size.</param>
        [Preserve]
        public FileItem(string key = null, string writeLock = null, ModifiedMetadata modified = null, ModifiedMetadata created = null, string contentType = null, long size = default(long))
        {
            // to ensure "key" is required (not null)
            if (key == null)
            {
                // The message string is passed as the parameter name, so it appears in the
                // exception's ParamName.
                throw new ArgumentNullException("key is a required property for FileItem and cannot be null");
            }
            // The checks run in parameter order: key, writeLock, modified, created, contentType.
            // When several are null, the first missing one is reported.
            Key = key;
            // to ensure "writeLock" is required (not null)
            if (writeLock == null)
            {
                throw new ArgumentNullException("writeLock is a required property for FileItem and cannot be null");
            }
            WriteLock = writeLock;
            // to ensure "modified" is required (not null)
            if (modified == null)
            {
                throw new ArgumentNullException("modified is a required property for FileItem and cannot be null");
            }
            // A non-null ModifiedMetadata does not guarantee a timestamp, since its Date is itself
            // nullable. The same holds for Created.
            Modified = modified;
            // to ensure "created" is required (not null)
            if (created == null)
            {
                throw new ArgumentNullException("created is a required property for FileItem and cannot be null");
            }
            Created = created;
            // to ensure "contentType" is required (not null)
            if (contentType == null)
            {
                throw new ArgumentNullException("contentType is a required property for FileItem and cannot be null");
            }
            // An empty contentType passes. Only null is rejected.
            ContentType = contentType;
            // Size is a long and is never checked. An omitted argument gives 0, which cannot be
            // told apart from a real empty file.
            Size = size;
        }
    }

}
