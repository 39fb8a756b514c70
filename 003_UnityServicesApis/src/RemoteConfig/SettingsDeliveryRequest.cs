using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.RemoteConfig
{
    /// <summary>
    /// SettingsDeliveryRequest
    /// </summary>
    [DataContract(Name = "SettingsDeliveryRequest")]
    [Preserve]
    public partial class SettingsDeliveryRequest 
    {
        /// <summary>
        /// Project identifier (usually provided by the Unity Authentication SDK or API for the local application)
        /// </summary>
        /// <value>Project identifier (usually provided by the Unity Authentication SDK or API for the local application)</value>
        [DataMember(Name="projectId", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string ProjectId { get; set; }

        /// <summary>
        /// Unity-provided user identifier (usually provided by the Unity Authentication SDK or API for the local user)
        /// </summary>
        /// <value>Unity-provided user identifier (usually provided by the Unity Authentication SDK or API for the local user)</value>
        [DataMember(Name="userId", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string UserId { get; set; }

        /// <summary>
        /// Application-provided user identifier
        /// </summary>
        /// <value>Application-provided user identifier</value>
        [DataMember(Name="customUserId", EmitDefaultValue=false)]
        [Preserve]
        public string CustomUserId { get; set; }

        /// <summary>
        /// Specific environment that the config should be fetched from
        /// </summary>
        /// <value>Specific environment that the config should be fetched from</value>
        [DataMember(Name="environmentId", EmitDefaultValue=false)]
        [Preserve]
        public string EnvironmentId { get; set; }

        /// <summary>
        /// Defines the config type for delivery
        /// </summary>
        /// <value>Defines the config type for delivery</value>
        [DataMember(Name="configType", EmitDefaultValue=false)]
        [Preserve]
        public string ConfigType { get; set; }

        /// <summary>
        /// Defines the configs that will be retrieved
        /// </summary>
        /// <value>Defines the configs that will be retrieved</value>
        [DataMember(Name="key", EmitDefaultValue=false)]
        [Preserve]
        public List<string> Key { get; set; }

        /// <summary>
        /// Defines the type of the config to be returned. If not provided, it will return all the types
        /// </summary>
        /// <value>Defines the type of the config to be returned. If not provided, it will return all the types</value>
        [DataMember(Name="type", EmitDefaultValue=false)]
        [Preserve]
        public List<TypeEnum> Type { get; set; }

        /// <summary>
        /// Defines if the build is a debug build
        /// </summary>
        /// <value>Defines if the build is a debug build</value>
        [DataMember(Name="isDebugBuild", EmitDefaultValue=true)]
        [Preserve]
        public bool IsDebugBuild { get; set; }

        /// <summary>
        /// The SDK version used for the request
        /// </summary>
        /// <value>The SDK version used for the request</value>
        [DataMember(Name="packageVersion", EmitDefaultValue=false)]
        [Preserve]
        public string PackageVersion { get; set; }

        /// <summary>
        /// Attribution metadata that can be used to evaluate individual feature flag targeting
        /// </summary>
        /// <value>Attribution metadata that can be used to evaluate individual feature flag targeting</value>
        [DataMember(Name="attributionMetadata", EmitDefaultValue=false)]
        [Preserve]
        public string AttributionMetadata { get; set; }

        /// <summary>
        /// Gets or Sets Attributes
        /// </summary>
        /// <value>Gets or Sets Attributes</value>
        [DataMember(Name="attributes", EmitDefaultValue=false)]
        [Preserve]
        public RequestAttributes Attributes { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsDeliveryRequest" /> class.
        /// </summary>
        /// <param name="projectId">Project identifier (usually provided by the Unity Authentication SDK or API for the local application) (required).</param>
        /// <param name="userId">Unity-provided user identifier (usually provided by the Unity Authentication SDK or API for the local user) (required).</param>
        /// <param name="customUserId">Application-provided user identifier.</param>
        /// <param name="environmentId">Specific environment that the config should be fetched from.</param>
        /// <param name="configType">Defines the config type for delivery (default to &quot;settings&quot;).</param>
        /// <param name="key">Defines the configs that will be retrieved.</param>
        /// <param name="type">Defines the type of the config to be returned. If not provided, it will return all the types.</param>
        /// <param name="isDebugBuild">Defines if the build is a debug build.</param>
        /// <param name="packageVersion">The SDK version used for the request (default to &quot;2.0.0&quot;).</param>
        /// <param name="attributionMetadata">Attribution metadata that can be used to evaluate individual feature flag targeting.</param>
        /// <param name="attributes">attributes.</param>
        [Preserve]
        public SettingsDeliveryRequest(string projectId = "", string userId = "", string customUserId = default(string), string environmentId = default(string), string configType = "settings", List<string> key = default(List<string>), List<TypeEnum> type = default(List<TypeEnum>), bool isDebugBuild = default(bool), string packageVersion = "2.0.0", string attributionMetadata = "", RequestAttributes attributes = default(RequestAttributes))
        {
            // to ensure "projectId" is required (not null)
            if (projectId == null)
            {
                // Only null is rejected here. The default "" passes, so a request built with no
                // arguments carries empty identifiers.
                throw new ArgumentNullException("projectId is a required property for SettingsDeliveryRequest and cannot be null");
            }
            else
            {
                // ProjectId and UserId have EmitDefaultValue=true and IsRequired=true, so they are
                // always written, even when empty.
                this.ProjectId = projectId;
            }
            // to ensure "userId" is required (not null)
            if (userId == null)
            {
                // Same null-only rule as projectId: an empty userId is accepted.
                throw new ArgumentNullException("userId is a required property for SettingsDeliveryRequest and cannot be null");
            }
            else
            {
                this.UserId = userId;
            }
            // This fallback repeats the parameter default, so an explicit null still yields
            // "settings" and the field is not dropped. For example, configType: null gives
            // ConfigType "settings".
            this.ConfigType = configType ?? "settings";
            // Same as configType: an explicit null packageVersion becomes "2.0.0" and is still
            // sent.
            this.PackageVersion = packageVersion ?? "2.0.0";
            // An empty string is not the default value for string, so this member is still written
            // out unless it is later set to null through the property.
            this.AttributionMetadata = attributionMetadata ?? "";
            this.CustomUserId = customUserId;
            this.EnvironmentId = environmentId;
            // A null Key or Type is omitted from the body. An empty list is not null and is
            // written as an empty array.
            this.Key = key;
            // Each entry is written as its EnumMember text through StringEnumConverter; for
            // example, TypeEnum.Json becomes "json".
            this.Type = type;
            // IsDebugBuild has EmitDefaultValue=true, so false is sent explicitly rather than
            // omitted.
            this.IsDebugBuild = isDebugBuild;
            this.Attributes = attributes;
        }

        /// <summary>
        /// Defines the type of the config to be returned. If not provided, it will return all the types
        /// </summary>
        /// <value>Defines the type of the config to be returned. If not provided, it will return all the types</value>

        [JsonConverter(typeof(StringEnumConverter))]
        public enum TypeEnum
        {
            /// <summary>
            /// Enum Int for value: int
            /// </summary>
            [EnumMember(Value = "int")]
            Int = 1,
            /// <summary>
            /// Enum Float for value: float
            /// </summary>
            [EnumMember(Value = "float")]
            Float = 2,

            /// <summary>
            /// Enum Long for value: long
            /// </summary>
            [EnumMember(Value = "long")]
            Long = 3,

            /// <summary>
            /// Enum Bool for value: bool
            /// </summary>
            [EnumMember(Value = "bool")]
            Bool = 4,

            /// <summary>
            /// Enum String for value: string
            /// </summary>
            [EnumMember(Value = "string")]
            String = 5,

            /// <summary>
            /// Enum Json for value: json
            /// </summary>
            [EnumMember(Value = "json")]
            Json = 6
        }
    }
}
