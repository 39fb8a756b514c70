using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Relay
{
    /// <summary>
    /// Details of an allocation on a Relay server, for a player that joined the host's allocation.
    /// </summary>
    [DataContract(Name = "JoinAllocation")]
    [Preserve]
    public class JoinAllocation
    {
        /// <summary>
        /// The ID of the allocation.
        /// </summary>
        /// <value>The ID of the allocation.</value>
        [DataMember(Name = "allocationId", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public Guid AllocationId { get; set; }

        /// <summary>
        /// The Relay server the allocation is on.
        /// </summary>
        /// <value>The Relay server the allocation is on.</value>
        [DataMember(Name = "relayServer", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public RelayServer RelayServer { get; set; }

        /// <summary>
        /// The key the client uses to sign its messages to the Relay server (base64 in JSON).
        /// </summary>
        /// <value>The key the client uses to sign its messages to the Relay server (base64 in JSON).</value>
        [DataMember(Name = "key", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public byte[] Key { get; set; }

        /// <summary>
        /// The connection data of the allocation (base64 in JSON).
        /// </summary>
        /// <value>The connection data of the allocation (base64 in JSON).</value>
        [DataMember(Name = "connectionData", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public byte[] ConnectionData { get; set; }

        /// <summary>
        /// The allocation ID as bytes (base64 in JSON).
        /// </summary>
        /// <value>The allocation ID as bytes (base64 in JSON).</value>
        [DataMember(Name = "allocationIdBytes", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public byte[] AllocationIdBytes { get; set; }

        /// <summary>
        /// The region the Relay server is in.
        /// </summary>
        /// <value>The region the Relay server is in.</value>
        [DataMember(Name = "region", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Region { get; set; }

        /// <summary>
        /// The connection data of the host's allocation (base64 in JSON).
        /// </summary>
        /// <value>The connection data of the host's allocation (base64 in JSON).</value>
        [DataMember(Name = "hostConnectionData", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public byte[] HostConnectionData { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="JoinAllocation" /> class.
        /// </summary>
        /// <param name="allocationId">The ID of the allocation (required).</param>
        /// <param name="relayServer">The Relay server the allocation is on (required).</param>
        /// <param name="key">The key the client uses to sign its messages to the Relay server (base64 in JSON) (required).</param>
        /// <param name="connectionData">The connection data of the allocation (base64 in JSON) (required).</param>
        /// <param name="allocationIdBytes">The allocation ID as bytes (base64 in JSON) (required).</param>
        /// <param name="region">The region the Relay server is in (required).</param>
        /// <param name="hostConnectionData">The connection data of the host's allocation (base64 in JSON) (required).</param>
        [Preserve]
        public JoinAllocation(Guid allocationId = default(Guid), RelayServer relayServer = default(RelayServer), byte[] key = default(byte[]), byte[] connectionData = default(byte[]), byte[] allocationIdBytes = default(byte[]), string region = default(string), byte[] hostConnectionData = default(byte[]))
        {
            this.AllocationId = allocationId;
            // to ensure "relayServer" is required (not null)
            if (relayServer == null)
            {
                throw new ArgumentNullException("relayServer is a required property for JoinAllocation and cannot be null");
            }
            this.RelayServer = relayServer;
            // to ensure "key" is required (not null)
            if (key == null)
            {
                throw new ArgumentNullException("key is a required property for JoinAllocation and cannot be null");
            }
            this.Key = key;
            // to ensure "connectionData" is required (not null)
            if (connectionData == null)
            {
                throw new ArgumentNullException("connectionData is a required property for JoinAllocation and cannot be null");
            }
            this.ConnectionData = connectionData;
            // to ensure "allocationIdBytes" is required (not null)
            if (allocationIdBytes == null)
            {
                throw new ArgumentNullException("allocationIdBytes is a required property for JoinAllocation and cannot be null");
            }
            this.AllocationIdBytes = allocationIdBytes;
            // to ensure "region" is required (not null)
            if (region == null)
            {
                throw new ArgumentNullException("region is a required property for JoinAllocation and cannot be null");
            }
            this.Region = region;
            // to ensure "hostConnectionData" is required (not null)
            if (hostConnectionData == null)
            {
                throw new ArgumentNullException("hostConnectionData is a required property for JoinAllocation and cannot be null");
            }
            this.HostConnectionData = hostConnectionData;
        }
    }
}
