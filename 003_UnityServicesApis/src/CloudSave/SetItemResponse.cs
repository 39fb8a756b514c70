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
    /// Set Item Response
    /// </summary>
    [DataContract(Name = "SetItemResponse")]
    [Preserve]
    public class SetItemResponse
    { 
        /// <summary>
        /// WriteLock to be used in future update requests
        /// </summary>
        /// <value>WriteLock to be used in future update requests</value
        [DataMember(Name = "writeLock", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string WriteLock { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SetItemResponse" /> class.
        /// </summary>
        /// <param name="writeLock">WriteLock to be used in future update requests (required).</param>
        [Preserve]
        public SetItemResponse(string writeLock = default)
        {
            // to ensure "writeLock" is required (not null)
            if (writeLock == null)
            {
                throw new ArgumentNullException("writeLock is a required property for SetItemResponse and cannot be null");
            }
            this.WriteLock = writeLock;
        }
    }

}
