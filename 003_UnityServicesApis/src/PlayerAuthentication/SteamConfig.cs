using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine.Scripting;
namespace Unity.Services.Apis.PlayerAuthentication
{
    [Preserve]
    [DataContract(Name = "SteamConfig")]
    public class SteamConfig
    {
        /// <summary>
        /// Gets or Sets AppId
        /// </summary>
        [Preserve]
        [DataMember(Name = "appId", EmitDefaultValue = false)]
        public string AppId { get; set; }
        /// <summary>
        /// Gets or Sets Identity
        /// </summary>
        [Preserve]
        [DataMember(Name = "identity", EmitDefaultValue = false)]
        public string Identity { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SteamConfig" /> class.
        /// </summary>
        /// <param name="appId">appId.</param>
        /// <param name="identity">identity.</param>
        [Preserve]
        public SteamConfig(string appId = default(string), string identity = default(string))
        {
            this.AppId = appId;
            this.Identity = identity;
        }
    }
}
