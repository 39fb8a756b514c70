using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Matchmaker
{
    /// <summary>
    /// Quality of Service metadata from the player&#x27;s perspective, usually from the game client.
    /// </summary>
    [DataContract(Name = "QosResult")]
    [Preserve]
    public class QosResult
    {
        /// <summary>
        /// The region ID, drawn from the query entries from the QoS service.
        /// </summary>
        /// <value>The region ID, drawn from the query entries from the QoS service.</value>
        [DataMember(Name = "regionId", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string RegionId { get; set; }

        /// <summary>
        /// Measured packet loss to the region instance.
        /// </summary>
        /// <value>Measured packet loss to the region instance.</value>
        [DataMember(Name = "packetLoss", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public double? PacketLoss { get; set; }

        /// <summary>
        /// Measured latency to the region instance.
        /// </summary>
        /// <value>Measured latency to the region instance.</value>
        [DataMember(Name = "latency", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public double? Latency { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="QosResult" /> class.
        /// </summary>
        /// <param name="regionId">The region ID, drawn from the query entries from the QoS service. (required).</param>
        /// <param name="packetLoss">Measured packet loss to the region instance. (required).</param>
        /// <param name="latency">Measured latency to the region instance. (required).</param>
        [Preserve]
        public QosResult(string regionId = default, double? packetLoss = default, double? latency = default)
        {
            // to ensure "regionId" is required (not null)
            if (regionId == null)
            {
                // Only regionId is enforced here, and an empty string passes.
                throw new System.ArgumentNullException("regionId is a required property for QosResult and cannot be null");
            }
            // PacketLoss and Latency are stored as given, including null and any out-of-range
            // value. Their IsRequired flag is not enforced by this constructor.
            this.RegionId = regionId;
            this.PacketLoss = packetLoss;
            this.Latency = latency;
        }
    }
}
