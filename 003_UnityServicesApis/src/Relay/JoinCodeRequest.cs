using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Relay
{
    /// <summary>
    /// JoinCodeRequest
    /// </summary>
    [DataContract(Name = "JoinCodeRequest")]
    [Preserve]
    public partial class JoinCodeRequest 
    {
        /// <summary>
        /// Gets or Sets AllocationId
        /// </summary>
        /// <value>Gets or Sets AllocationId</value>
        [DataMember(Name="allocationId", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string AllocationId { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoinCodeRequest" /> class.
        /// </summary>
        /// <param name="allocationId">allocationId (required).</param>
        [Preserve]
        public JoinCodeRequest(string allocationId = default(string))
        {
            // to ensure "allocationId" is required (not null)
            if (allocationId == null)
            {
                // Only null is rejected. An empty allocation id passes and is sent, since the
                // member has EmitDefaultValue=true.
                throw new ArgumentNullException("allocationId is a required property for JoinCodeRequest and cannot be null");
            }
            else
            {
                // Construction is guarded, but the public setter can still assign null later.
                this.AllocationId = allocationId;
            }
        }
    }
}
