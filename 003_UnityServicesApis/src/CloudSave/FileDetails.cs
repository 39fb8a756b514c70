using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// Content type, size and checksum of a file about to be uploaded.
    /// </summary>
    [DataContract(Name = "FileDetails")]
    [Preserve]
    public class FileDetails
    {
        /// <summary>
        /// The media type of the file.
        /// </summary>
        /// <value>The media type of the file.</value>
        [DataMember(Name = "contentType", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string ContentType { get; set; }

        /// <summary>
        /// The size of the file in bytes.
        /// </summary>
        /// <value>The size of the file in bytes.</value>
        [DataMember(Name = "contentLength", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public long ContentLength { get; set; }

        /// <summary>
        /// The base64 MD5 checksum of the file.
        /// </summary>
        /// <value>The base64 MD5 checksum of the file.</value>
        [DataMember(Name = "contentMd5", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string ContentMd5 { get; set; }

        /// <summary>
        /// The write lock of the file to overwrite, to make sure it has not changed.
        /// </summary>
        /// <value>The write lock of the file to overwrite, to make sure it has not changed.</value>
        [DataMember(Name = "writeLock", EmitDefaultValue = false)]
        [Preserve]
        public string WriteLock { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileDetails" /> class.
        /// </summary>
        /// <param name="contentType">The media type of the file (required).</param>
        /// <param name="contentLength">The size of the file in bytes (required).</param>
        /// <param name="contentMd5">The base64 MD5 checksum of the file (required).</param>
        /// <param name="writeLock">The write lock of the file to overwrite, to make sure it has not changed.</param>
        [Preserve]
        public FileDetails(string contentType = default(string), long contentLength = default(long), string contentMd5 = default(string), string writeLock = default(string))
        {
            // to ensure "contentType" is required (not null)
            if (contentType == null)
            {
                throw new ArgumentNullException("contentType is a required property for FileDetails and cannot be null");
            }
            this.ContentType = contentType;
            this.ContentLength = contentLength;
            // to ensure "contentMd5" is required (not null)
            if (contentMd5 == null)
            {
                throw new ArgumentNullException("contentMd5 is a required property for FileDetails and cannot be null");
            }
            this.ContentMd5 = contentMd5;
            this.WriteLock = writeLock;
        }
    }
}
