using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.RemoteConfig
{
    /// <summary>
    /// SettingsDeliveryResponse
    /// </summary>
    [DataContract(Name = "SettingsDeliveryResponse")]
    [Preserve]
    public partial class SettingsDeliveryResponse 
    {
        /// <summary>
        /// Gets or Sets Configs
        /// </summary>
        /// <value>Gets or Sets Configs</value>
        [DataMember(Name="configs", EmitDefaultValue=false)]
        [Preserve]
        public Configs Configs { get; set; }

        /// <summary>
        /// Gets or Sets Metadata
        /// </summary>
        /// <value>Gets or Sets Metadata</value>
        [DataMember(Name="metadata", EmitDefaultValue=false)]
        [Preserve]
        public Metadata Metadata { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsDeliveryResponse" /> class.
        /// </summary>
        /// <param name="configs">configs.</param>
        /// <param name="metadata">metadata.</param>
        [Preserve]
        public SettingsDeliveryResponse(Configs configs = default(Configs), Metadata metadata = default(Metadata))
        {
            // Both members are optional. Newtonsoft.Json builds this type through its single
            // constructor, so a response lacking "configs" or "metadata" leaves that property
            // null, and readers must check it.
            this.Configs = configs;
            this.Metadata = metadata;
        }
    }
}
