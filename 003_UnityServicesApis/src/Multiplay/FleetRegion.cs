using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine.Scripting;
namespace Unity.Services.Apis.Multiplay
{
    [Preserve]
    [DataContract(Name = "Fleet_Region")]
    public class FleetRegion
    {
        /// <summary>
        /// The Multiplay region ID
        /// </summary>
        /// <value>The Multiplay region ID</value>
        [Preserve]
        [DataMember(Name = "multiplayRegionID", IsRequired = true, EmitDefaultValue = true)]
        public string MultiplayRegionID { get; set; }
        /// <summary>
        /// The Multiplay region name e.g. US-WEST
        /// </summary>
        /// <value>The Multiplay region name e.g. US-WEST</value>
        [Preserve]
        [DataMember(Name = "multiplayRegionName", IsRequired = true, EmitDefaultValue = true)]
        public string MultiplayRegionName { get; set; }
        /// <summary>
        /// The QoS region ID
        /// </summary>
        /// <value>The QoS region ID</value>
        [Preserve]
        [DataMember(Name = "qosRegionID", IsRequired = true, EmitDefaultValue = true)]
        public string QosRegionID { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="FleetRegion" /> class.
        /// </summary>
        /// <param name="multiplayRegionID">The Multiplay region ID.</param>
        /// <param name="multiplayRegionName">The Multiplay region name e.g. US-WEST.</param>
        /// <param name="qosRegionID">The QoS region ID.</param>
        [Preserve]
        public FleetRegion(string multiplayRegionID = default(string), string multiplayRegionName = default(string), string qosRegionID = default(string))
        {
            // to ensure "multiplayRegionID" is required (not null)
            if (multiplayRegionID == null)
            {
                throw new ArgumentNullException("multiplayRegionID is a required property for FleetRegion and cannot be null");
            }
            else
            {
                this.MultiplayRegionID = multiplayRegionID;
            }
            // to ensure "multiplayRegionName" is required (not null)
            if (multiplayRegionName == null)
            {
                throw new ArgumentNullException("multiplayRegionName is a required property for FleetRegion and cannot be null");
            }
            else
            {
                this.MultiplayRegionName = multiplayRegionName;
            }
            // to ensure "qosRegionID" is required (not null)
            if (qosRegionID == null)
            {
                throw new ArgumentNullException("qosRegionID is a required property for FleetRegion and cannot be null");
            }
            else
            {
                this.QosRegionID = qosRegionID;
            }
        }
    }
}
