using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Relay
{
    /// <summary>
    /// JoinAllocationAllOf
    /// </summary>
    [DataContract(Name = "JoinAllocation_allOf")]
    [Preserve]
    public partial class JoinAllocationAllOf 
    {
        /// <summary>
        /// Host&#39;s connection data
        /// </summary>
        /// <value>Host&#39;s connection data</value>
        [DataMember(Name="hostConnectionData", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public byte[] HostConnectionData { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoinAllocationAllOf" /> class.
        /// </summary>
        /// <param name="hostConnectionData">Host&#39;s connection data (required).</param>
        [Preserve]
        public JoinAllocationAllOf(byte[] hostConnectionData = default(byte[]))
        {
            // to ensure "hostConnectionData" is required (not null)
            if (hostConnectionData == null)
            {
                // Only null is rejected, so an empty array is accepted. Newtonsoft.Json writes and
                // reads byte[] as a base64 string.
                throw new ArgumentNullException("hostConnectionData is a required property for JoinAllocationAllOf and cannot be null");
            }
            else
            {
                // The array reference is stored as given, so later changes to it by the caller
                // affect this object.
                this.HostConnectionData = hostConnectionData;
            }
        }
    }
}
