using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.RemoteConfig
{
    /// <summary>
    /// A collection of setting/value pairs associated with a specific remote config type.
    /// </summary>
    [DataContract(Name = "configs")]
    [Preserve]
    public class Configs
    {
        /// <summary>
        /// A map of settings (key/value pairs) corresponding to this config.
        /// </summary>
        /// <value>
        /// A map of settings (key/value pairs) corresponding to this config.
        /// </value>
        [DataMember(Name = "settings", EmitDefaultValue = false)]
        [Preserve]
        public Dictionary<string, object> Settings { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Configs" /> class.
        /// </summary>
        /// <param name="settings">A map of settings (key/value pairs) corresponding to this config.</param>
                 [Preserve]
        public Configs(Dictionary<string, object> settings = default)
        {
            // Settings may be null. Because EmitDefaultValue is false, a null map is left out of
            // the JSON instead of being written as null. Values are untyped objects, so each one's
            // type must be checked before use.
            Settings = settings;
        }
    }
}
