using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Lobbies
{
    /// <summary>
    /// Custom data property for a lobby.
    /// </summary>
    [DataContract(Name = "DataObject")]
    [Preserve]
    public class DataObject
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
        /// Values of Index.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum IndexEnum
        {
            /// <summary>
            /// Enum S1 for value: S1
            /// </summary>
            [EnumMember(Value = "S1")]
            S1 = 1,

            /// <summary>
            /// Enum S2 for value: S2
            /// </summary>
            [EnumMember(Value = "S2")]
            S2 = 2,

            /// <summary>
            /// Enum S3 for value: S3
            /// </summary>
            [EnumMember(Value = "S3")]
            S3 = 3,

            /// <summary>
            /// Enum S4 for value: S4
            /// </summary>
            [EnumMember(Value = "S4")]
            S4 = 4,

            /// <summary>
            /// Enum S5 for value: S5
            /// </summary>
            [EnumMember(Value = "S5")]
            S5 = 5,

            /// <summary>
            /// Enum N1 for value: N1
            /// </summary>
            [EnumMember(Value = "N1")]
            N1 = 6,

            /// <summary>
            /// Enum N2 for value: N2
            /// </summary>
            [EnumMember(Value = "N2")]
            N2 = 7,

            /// <summary>
            /// Enum N3 for value: N3
            /// </summary>
            [EnumMember(Value = "N3")]
            N3 = 8,

            /// <summary>
            /// Enum N4 for value: N4
            /// </summary>
            [EnumMember(Value = "N4")]
            N4 = 9,

            /// <summary>
            /// Enum N5 for value: N5
            /// </summary>
            [EnumMember(Value = "N5")]
            N5 = 10
        }

        /// <summary>
        /// The value of the custom property.
        /// </summary>
        /// <value>The value of the custom property.</value>
        [DataMember(Name = "value", EmitDefaultValue = true)]
        [Preserve]
        public string Value { get; set; }

        /// <summary>
        /// Who can see the property: public (anyone), member (lobby members) or private (the service only).
        /// </summary>
        /// <value>Who can see the property: public (anyone), member (lobby members) or private (the service only).</value>
        [DataMember(Name = "visibility", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public VisibilityEnum Visibility { get; set; }

        /// <summary>
        /// The index field the property is stored in, so queries can filter and order on it.
        /// </summary>
        /// <value>The index field the property is stored in, so queries can filter and order on it.</value>
        [DataMember(Name = "index", EmitDefaultValue = false)]
        [Preserve]
        public IndexEnum? Index { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataObject" /> class.
        /// </summary>
        /// <param name="value">The value of the custom property.</param>
        /// <param name="visibility">Who can see the property: public (anyone), member (lobby members) or private (the service only) (required).</param>
        /// <param name="index">The index field the property is stored in, so queries can filter and order on it.</param>
        [Preserve]
        public DataObject(string value = default(string), VisibilityEnum visibility = default(VisibilityEnum), IndexEnum? index = default(IndexEnum?))
        {
            this.Value = value;
            this.Visibility = visibility;
            this.Index = index;
        }
    }
}
