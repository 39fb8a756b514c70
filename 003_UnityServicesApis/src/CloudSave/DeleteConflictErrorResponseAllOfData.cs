using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// DeleteConflictErrorResponseAllOfData
    /// </summary>
    [DataContract(Name = "DeleteConflictErrorResponse_allOf_data")]
    [Preserve]
    public class DeleteConflictErrorResponseAllOfData
    {
        /// <summary>
        /// Gets or Sets Key
        /// </summary>
        [DataMember(Name = "key", EmitDefaultValue = false)]
        [Preserve]
        public string Key { get; set; }

        /// <summary>
        /// Gets or Sets AttemptedWriteLock
        /// </summary>
        [DataMember(Name = "attemptedWriteLock", EmitDefaultValue = false)]
        [Preserve]
        public string AttemptedWriteLock { get; set; }

        /// <summary>
        /// Gets or Sets ExistingWriteLock
        /// </summary>
        [DataMember(Name = "existingWriteLock", EmitDefaultValue = false)]
        [Preserve]
        public string ExistingWriteLock { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteConflictErrorResponseAllOfData" /> class.
        /// </summary>
        /// <param name="key">key.</param>
        /// <param name="attemptedWriteLock">attemptedWriteLock.</param>
        /// <param name="existingWriteLock">existingWriteLock.</param>
        [Preserve]
        public DeleteConflictErrorResponseAllOfData(string key = null, string attemptedWriteLock = null, string existingWriteLock = null)
        {
            // All three members are optional strings with no checks. Any of them may be null, and
            // null ones are left out of JSON output because EmitDefaultValue is false.
            Key = key;
            // Both write locks are kept as opaque strings. Nothing in this type compares or parses
            // them.
            AttemptedWriteLock = attemptedWriteLock;
            ExistingWriteLock = existingWriteLock;
        }
    }

}
