using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Matchmaker
{
    /// <summary>
    /// Player identifier
    /// </summary>
    [DataContract(Name = "Player")]
    [Preserve]
    public class Player
    {
        /// <summary>
        /// Player Identifier
        /// </summary>
        /// <value>Player Identifier</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Id { get; set; }

        /// <summary>
        /// Custom Data
        /// </summary>
        /// <value>Custom Data</value>
        [DataMember(Name = "customData", EmitDefaultValue = false)]
        [Preserve]
        public object CustomData { get; set; }

        /// <summary>
        /// Captures the server&#x27;s assessment of the player and their quality of connection.
        /// </summary>
        /// <value>Captures the server&#x27;s assessment of the player and their quality of connection.</value>
        [DataMember(Name = "qosResults", EmitDefaultValue = true)]
        [Preserve]
        public List<QosResult> QosResults { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Player" /> class.
        /// </summary>
        /// <param name="id">Player Identifier (required).</param>
        /// <param name="customData">Custom Data.</param>
        /// <param name="qosResults">Captures the server&#x27;s assessment of the player and their quality of connection..</param>
        [Preserve]
        public Player(string id = default, object customData = default, List<QosResult> qosResults = default)
        {
            // to ensure "id" is required (not null)
            if (id == null)
            {
                // Id is the only required member. The check rejects null only, so an empty string
                // passes.
                throw new System.ArgumentNullException("id is a required property for Player and cannot be null");
            }
            this.Id = id;
            // CustomData and QosResults may be null. A null CustomData is left out of JSON, while
            // a null QosResults is written as null. CustomData is typed object and its contents
            // are not checked here.
            this.CustomData = customData;
            this.QosResults = qosResults;
        }
    }
}
