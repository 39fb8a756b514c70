using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Friends
{ 
    /// <summary>
    /// UserPresence
    /// </summary>
    [DataContract(Name = "UserPresence")]
    [Preserve]
    public class UserPresence 
    {
        /// <summary>
        /// Gets or Sets Activity
        /// </summary>
        [DataMember(Name = "activity", EmitDefaultValue = false)]
        [Preserve]
        public Object Activity { get; set; }

        /// <summary>
        /// Gets or Sets LastSeen
        /// </summary>
        [DataMember(Name = "lastSeen", EmitDefaultValue = false)]
        [Preserve]
        public DateTime LastSeen { get; set; }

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
            /// Enum OFFLINE for value: OFFLINE
            /// </summary>
            [EnumMember(Value = "OFFLINE")]
            OFFLINE = 4,

            /// <summary>
            /// Enum UNKNOWN for value: UNKNOWN
            /// </summary>
            [EnumMember(Value = "UNKNOWN")]
            UNKNOWN = 5        }

        /// <summary>
        /// Gets or Sets Availability
        /// </summary>
        [DataMember(Name = "availability", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public AvailabilityEnum Availability { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserPresence" /> class.
        /// </summary>
        /// <param name="availability">availability (required).</param>
        /// <param name="activity">activity.</param>
        /// <param name="lastSeen">lastSeen.</param>
        [Preserve]
        public UserPresence(AvailabilityEnum availability = default, Object activity = default, DateTime lastSeen = default)
        {
            this.Availability = availability;
            this.Activity = activity;
            this.LastSeen = lastSeen;
        }
    }
}
