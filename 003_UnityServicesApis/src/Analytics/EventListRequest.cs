using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Analytics {
    /// <summary>
    /// EventListRequest
    /// </summary>
    [Preserve]
    [DataContract(Name = "EventListRequest")]
    public class EventListRequest {
        /// <summary>
        /// Gets or Sets EventList
        /// </summary>
        [Preserve]
        [DataMember(Name="eventList", EmitDefaultValue = false)]
        public List<EventRequest> EventList { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="EventListRequest" /> class.
        /// </summary>
        /// <param name="eventList">eventList.</param>
        [Preserve]
        public EventListRequest(List<EventRequest> eventList = default)
        {
            // The list reference is stored, not copied. Null is allowed and, with EmitDefaultValue
            // false, drops eventList from the JSON.
            EventList = eventList;
        }

    }
}
