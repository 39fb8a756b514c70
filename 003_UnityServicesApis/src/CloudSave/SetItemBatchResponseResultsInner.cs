using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{ 
    /// <summary>
    /// v1_SetItemBatchResponse_results_inner
    /// </summary>
    [DataContract(Name = "SetItemBatchResponse_results_inner")]
    [Preserve]
    public class SetItemBatchResponseResultsInner
    { 
        /// <summary>
        /// Key of the object set.
        /// </summary>
        /// <value>Key of the object set.</value
        [DataMember(Name = "key", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Key { get; set; }
        /// <summary>
        /// WriteLock to be used in future interactions with the element
        /// </summary>
        /// <value>WriteLock to be used in future interactions with the element</value
        [DataMember(Name = "writeLock", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string WriteLock { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SetItemBatchResponseResultsInner" /> class.
        /// </summary>
        /// <param name="key">Key of the object set. (required).</param>
        /// <param name="writeLock">WriteLock to be used in future interactions with the element (required).</param>
        [Preserve]
        public SetItemBatchResponseResultsInner(string key = default, string writeLock = default)
        {
            // to ensure "key" is required (not null)
            if (key == null)
            {
                throw new ArgumentNullException("key is a required property for SetItemBatchResponseResultsInner and cannot be null");
            }
            this.Key = key;
            // to ensure "writeLock" is required (not null)
            if (writeLock == null)
            {
                throw new ArgumentNullException("writeLock is a required property for SetItemBatchResponseResultsInner and cannot be null");
            }
            this.WriteLock = writeLock;
        }
    }

}
