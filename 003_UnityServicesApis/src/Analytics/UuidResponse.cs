using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Analytics {
    /// <summary>
    /// UuidResponse
    /// </summary>
    [Preserve]
    [DataContract(Name = "UuidResponse")]
    public class UuidResponse {
        /// <summary>
        /// Gets or Sets UserID
        /// </summary>
        [Preserve]
        [DataMember(Name="userID", EmitDefaultValue = false)]
        public string UserID { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="UuidResponse" /> class.
        /// </summary>
        /// <param name="userID">userID.</param>
        [Preserve]
        public UuidResponse(string userID = default)
        {
            // Null is allowed and is omitted when serialized. GenerateUuid's generated value is
            // read into this userID field.
            UserID = userID;
        }

    }
}
