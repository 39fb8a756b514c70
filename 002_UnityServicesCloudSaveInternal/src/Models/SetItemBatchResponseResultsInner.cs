using UnityEngine.Scripting;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Unity.Services.CloudSave.Internal.Http;

namespace Unity.Services.CloudSave.Internal.Models
{
    /// <summary>
    /// The outcome of saving one key of a batch: its new write lock.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [DataContract(Name = "SetItemBatchResponse_results_inner")]
    internal class SetItemBatchResponseResultsInner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetItemBatchResponseResultsInner" /> class.
        /// </summary>
        /// <param name="key">The saved key (required).</param>
        /// <param name="writeLock">The new write lock of the key (required).</param>
        [UnityEngine.Scripting.Preserve]
        public SetItemBatchResponseResultsInner(string key, string writeLock)
        {
            this.Key = key;
            this.WriteLock = writeLock;
        }

        /// <summary>
        /// The saved key.
        /// </summary>
        /// <value>The saved key.</value>
        [DataMember(Name = "key", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public string Key { get; }

        /// <summary>
        /// The new write lock of the key.
        /// </summary>
        /// <value>The new write lock of the key.</value>
        [DataMember(Name = "writeLock", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public string WriteLock { get; }
    }
}
