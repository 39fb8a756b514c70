using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.RemoteConfig
{
    /// <summary>
    /// Metadata providing context for calculating assignments.
    /// </summary>
    [DataContract(Name = "metadata")]
    [Preserve]
    public class Metadata
    {
        /// <summary>
        /// Specifies the serving environment by id for the purpose of calculating assignments. 
        /// </summary>
        /// <value>
        /// Specifies the serving environment by id for the purpose of calculating assignments. 
        /// </value>
        [DataMember(Name = "environmentId", EmitDefaultValue = false)]
        [Preserve]
        public string EnvironmentId { get; set; }

        /// <summary>
        /// Uniquely identifies an assignment. This id is returned when a request is made to assign settings/configs. This id can be collected to drive applicable analytics. 
        /// </summary>
        /// <value>
        /// Uniquely identifies an assignment. This id is returned when a request is made to assign settings/configs. This id can be collected to drive applicable analytics. 
        /// </value>
        [DataMember(Name = "assignmentId", EmitDefaultValue = false)]
        [Preserve]
        public string AssignmentId { get; set; }

        /// <summary>
        /// Specifies a previously returned hash for calculating assignments. See the &#x60;/settings/v1/{projectId}/configAssignments&#x60; endpoint for additional information.  
        /// </summary>
        /// <value>
        /// Specifies a previously returned hash for calculating assignments. See the &#x60;/settings/v1/{projectId}/configAssignments&#x60; endpoint for additional information.  
        /// </value>
        [DataMember(Name = "configAssignmentHash", EmitDefaultValue = false)]
        [Preserve]
        public string ConfigAssignmentHash { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Metadata" /> class.
        /// </summary>
        /// <param name="environmentId">Specifies the serving environment by id for the purpose of calculating assignments. </param>
        /// <param name="assignmentId">Uniquely identifies an assignment. This id is returned when a request is made to assign settings/configs. This id can be collected to drive applicable analytics. </param>
        /// <param name="configAssignmentHash">Specifies a previously returned hash for calculating assignments. See the &#x60;/settings/v1/{projectId}/configAssignments&#x60; endpoint for additional information.  </param>
                 [Preserve]
        public Metadata(string environmentId = default, string assignmentId = default, string configAssignmentHash = default)
        {
            // Every parameter defaults to null, so new Metadata() is valid. Because
            // EmitDefaultValue is false, any member left null is omitted from the JSON, and the
            // service sees it as absent, not as null.
            EnvironmentId = environmentId;
            AssignmentId = assignmentId;
            // The hash is passed through unchanged as an opaque string, so it should be one
            // returned by an earlier call.
            ConfigAssignmentHash = configAssignmentHash;
        }
    }
}
