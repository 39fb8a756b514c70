using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine.Scripting;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Unity.Services.Apis.Economy;
using Unity.Services.Apis.Economy.Client;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// PlayerConfigurationResponseMetadata
    /// </summary>
    [DataContract(Name = "player_configuration_response_metadata")]
    [Preserve]
    public class PlayerConfigurationResponseMetadata
    {
        /// <summary>
        /// Represents the hashed value of the config ids used to source the assignment. Must have been applied to the project previously.
        /// </summary>
        /// <value>Represents the hashed value of the config ids used to source the assignment. Must have been applied to the project previously.</value>
        [DataMember(Name = "configAssignmentHash", EmitDefaultValue = false)]
        [Preserve]
        public string ConfigAssignmentHash { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerConfigurationResponseMetadata" /> class.
        /// </summary>
        /// <param name="configAssignmentHash">Represents the hashed value of the config ids used to source the assignment. Must have been applied to the project previously..</param>
        [Preserve]
        public PlayerConfigurationResponseMetadata(string configAssignmentHash = default(string))
        {
            this.ConfigAssignmentHash = configAssignmentHash;
        }
    }
}
