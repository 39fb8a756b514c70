using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.RemoteConfig
{
    /// <summary>
    /// Arbitrary attributes (pairs of identifier and value)
    /// </summary>
    [DataContract(Name = "Request_attributes")]
    [Preserve]
    public partial class RequestAttributes 
    {
        /// <summary>
        /// Unity Attributes
        /// </summary>
        /// <value>Unity Attributes</value>
        [DataMember(Name="unity", EmitDefaultValue=false)]
        [Preserve]
        public UnityAttributes Unity { get; set; }
        /// <summary>
        /// Application-provided additional attributes
        /// </summary>
        /// <value>Application-provided additional attributes</value>
        [DataMember(Name="app", EmitDefaultValue=false)]
        [Preserve]
        public Dictionary<string, string> App { get; set; }

        /// <summary>
        /// User-provided additional attributes
        /// </summary>
        /// <value>User-provided additional attributes</value>
        [DataMember(Name="user", EmitDefaultValue=false)]
        [Preserve]
        public Dictionary<string, string> User { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestAttributes" /> class.
        /// </summary>
        /// <param name="unity">Unity Attributes.</param>
        /// <param name="app">Application-provided additional attributes.</param>
        /// <param name="user">User-provided additional attributes.</param>
        [Preserve]
        public RequestAttributes(UnityAttributes unity = default(UnityAttributes), Dictionary<string, string> app = default(Dictionary<string, string>), Dictionary<string, string> user = default(Dictionary<string, string>))
        {
            // All three arguments default to null and are stored as given. Each member has
            // EmitDefaultValue=false, so a null one is left out of the serialized body rather than
            // sent as null.
            this.Unity = unity;
            // The dictionary reference itself is kept, not a copy, so later changes the caller
            // makes to it show up when the request is serialized.
            this.App = app;
            this.User = user;
        }
    }
}
