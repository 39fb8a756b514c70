using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Analytics {
    /// <summary>
    /// EventRequest
    /// </summary>
    [Preserve]
    [DataContract(Name = "EventRequest")]
    public class EventRequest {
        /// <summary>
        /// Gets or Sets EventName
        /// </summary>
        [Preserve]
        [DataMember(Name="eventName", EmitDefaultValue = false)]
        public string EventName { get; set; }
        /// <summary>
        /// Gets or Sets UserID
        /// </summary>
        [Preserve]
        [DataMember(Name="userID", IsRequired = true, EmitDefaultValue = true)]
        public string UserID { get; set; }
        /// <summary>
        /// Gets or Sets UnityInstallationID
        /// </summary>
        [Preserve]
        [DataMember(Name="unityInstallationID", EmitDefaultValue = false)]
        public string UnityInstallationID { get; set; }
        /// <summary>
        /// Gets or Sets UnityPlayerID
        /// </summary>
        [Preserve]
        [DataMember(Name="unityPlayerID", EmitDefaultValue = false)]
        public string UnityPlayerID { get; set; }
        /// <summary>
        /// Gets or Sets SessionID
        /// </summary>
        [Preserve]
        [DataMember(Name="sessionID", EmitDefaultValue = false)]
        public string SessionID { get; set; }
        /// <summary>
        /// Gets or Sets EventUUID
        /// </summary>
        [Preserve]
        [DataMember(Name="eventUUID", IsRequired = true, EmitDefaultValue = true)]
        public string EventUUID { get; set; }
        /// <summary>
        /// Gets or Sets EventTimestamp
        /// </summary>
        [Preserve]
        [DataMember(Name="eventTimestamp", EmitDefaultValue = false)]
        public string EventTimestamp { get; set; }
        /// <summary>
        /// Gets or Sets EventVersion
        /// </summary>
        [Preserve]
        [DataMember(Name="eventVersion", EmitDefaultValue = false)]
        public int EventVersion { get; set; }
        /// <summary>
        /// Gets or Sets EventParams
        /// </summary>
        [Preserve]
        [DataMember(Name="eventParams", EmitDefaultValue = false)]
        public object EventParams { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EventRequest" /> class.
        /// </summary>
        /// <param name="eventName">eventName.</param>
        /// <param name="userID">userID (required).</param>
        /// <param name="unityInstallationID">unityInstallationID.</param>
        /// <param name="unityPlayerID">unityPlayerID.</param>
        /// <param name="sessionID">sessionID.</param>
        /// <param name="eventUUID">eventUUID (required).</param>
        /// <param name="eventTimestamp">eventTimestamp.</param>
        /// <param name="eventVersion">eventVersion.</param>
        /// <param name="eventParams">eventParams.</param>
        [Preserve]
        public EventRequest(string eventName = default, string userID = default, string unityInstallationID = default, string unityPlayerID = default, string sessionID = default, string eventUUID = default, string eventTimestamp = default, int eventVersion = default, object eventParams = default)
        {

            // to ensure "userID" is required (not null)
            if (userID == null)
            {
                // userID and eventUUID are the only required fields: null throws before anything
                // is assigned, but empty strings pass. The public setters do not repeat this
                // check.
                throw new ArgumentNullException("userID is a required property for EventRequest and cannot be null");
            }
            else
            {
                this.UserID = userID;
            }
            // to ensure "eventUUID" is required (not null)
            if (eventUUID == null)
            {
                throw new ArgumentNullException("eventUUID is a required property for EventRequest and cannot be null");
            }
            else
            {
                this.EventUUID = eventUUID;
            }
            // Optional strings left null are omitted from the JSON (EmitDefaultValue false),
            // whereas userID and eventUUID are always written.
            EventName = eventName;
            UnityInstallationID = unityInstallationID;
            UnityPlayerID = unityPlayerID;
            SessionID = sessionID;
            EventTimestamp = eventTimestamp;
            // EventVersion is a plain int with EmitDefaultValue false, so version 0 is omitted
            // from the JSON exactly as if it were never set.
            EventVersion = eventVersion;
            // Typed as object, so any value Newtonsoft can serialize, such as a dictionary,
            // becomes the eventParams payload.
            EventParams = eventParams;
        }
    }
}
