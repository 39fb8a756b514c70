using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Lobbies
{
    /// <summary>
    /// Custom data property for a player.
    /// </summary>
    [DataContract(Name = "PlayerDataObject")]
    [Preserve]
    public class PlayerDataObject
    {
        /// <summary>
        /// Values of Visibility.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum VisibilityEnum
        {
            /// <summary>
            /// Enum Public for value: public
            /// </summary>
            [EnumMember(Value = "public")]
            Public = 1,

            /// <summary>
            /// Enum Member for value: member
            /// </summary>
            [EnumMember(Value = "member")]
            Member = 2,

            /// <summary>
            /// Enum Private for value: private
            /// </summary>
            [EnumMember(Value = "private")]
            Private = 3
        }

        /// <summary>
        /// The value of the custom property.
        /// </summary>
        /// <value>The value of the custom property.</value>
        [DataMember(Name = "value", EmitDefaultValue = true)]
        [Preserve]
        public string Value { get; set; }

        /// <summary>
        /// Who can see the property: public (anyone), member (lobby members) or private (the player only).
        /// </summary>
        /// <value>Who can see the property: public (anyone), member (lobby members) or private (the player only).</value>
        [DataMember(Name = "visibility", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public VisibilityEnum Visibility { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerDataObject" /> class.
        /// </summary>
        /// <param name="value">The value of the custom property.</param>
        /// <param name="visibility">Who can see the property: public (anyone), member (lobby members) or private (the player only) (required).</param>
        [Preserve]
        public PlayerDataObject(string value = default(string), VisibilityEnum visibility = default(VisibilityEnum))
        {
            this.Value = value;
            this.Visibility = visibility;
        }
    }
}
