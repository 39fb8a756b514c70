using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Friends
{ 
    /// <summary>
    /// PresenceRequest
    /// </summary>
    [DataContract(Name = "PresenceRequest")]
    [Preserve]
    public class PresenceRequest 
    {
        /// <summary>
        /// Gets or Sets Activity
        /// </summary>
        [DataMember(Name = "activity", EmitDefaultValue = false)]
        [Preserve]
        public Object Activity { get; set; }

        /// <summary>
        /// Gets or Sets Availability
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum AvailabilityEnum
        {
            /// <summary>
            /// Enum ONLINE for value: ONLINE
            /// </summary>
            [EnumMember(Value = "ONLINE")]
            ONLINE = 1,

            /// <summary>
            /// Enum BUSY for value: BUSY
            /// </summary>
            [EnumMember(Value = "BUSY")]
            BUSY = 2,

            /// <summary>
            /// Enum AWAY for value: AWAY
            /// </summary>
            [EnumMember(Value = "AWAY")]
            AWAY = 3,

            /// <summary>
            /// Enum INVISIBLE for value: INVISIBLE
            /// </summary>
            [EnumMember(Value = "INVISIBLE")]
            INVISIBLE = 4,

            /// <summary>
            /// Enum OFFLINE for value: OFFLINE
            /// </summary>
            [EnumMember(Value = "OFFLINE")]
            OFFLINE = 5        }

        /// <summary>
        /// Gets or Sets Availability
        /// </summary>
        [DataMember(Name = "availability", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public AvailabilityEnum Availability { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PresenceRequest" /> class.
        /// </summary>
        /// <param name="availability">availability (required).</param>
        /// <param name="activity">activity.</param>
        [Preserve]
        public PresenceRequest(AvailabilityEnum availability = default, Object activity = default)
        {
            this.Availability = availability;
            this.Activity = activity;
        }
    }
}
