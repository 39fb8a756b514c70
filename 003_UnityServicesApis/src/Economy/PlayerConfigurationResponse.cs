using System;
using System.Collections.Generic;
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
    /// PlayerConfigurationResponse
    /// </summary>
    [DataContract(Name = "player-configuration-response")]
    [Preserve]
    public class PlayerConfigurationResponse
    {
        /// <summary>
        /// Gets or Sets Metadata
        /// </summary>
        [DataMember(Name = "metadata", EmitDefaultValue = false)]
        [Preserve]
        public PlayerConfigurationResponseMetadata Metadata { get; set; }

        /// <summary>
        /// Gets or Sets Results
        /// </summary>
        [DataMember(Name = "results", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<PlayerConfigurationResponseResultsInner> Results { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerConfigurationResponse" /> class.
        /// </summary>
        /// <param name="metadata">metadata.</param>
        /// <param name="results">results (required).</param>
        [Preserve]
        public PlayerConfigurationResponse(PlayerConfigurationResponseMetadata metadata = default(PlayerConfigurationResponseMetadata), List<PlayerConfigurationResponseResultsInner> results = default(List<PlayerConfigurationResponseResultsInner>))
        {
            // to ensure "results" is required (not null)
            if (results == null)
            {
                throw new ArgumentNullException("results is a required property for PlayerConfigurationResponse and cannot be null");
            }
            this.Results = results;
            this.Metadata = metadata;
        }
    }
}
