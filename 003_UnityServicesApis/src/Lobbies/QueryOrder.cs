using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Lobbies
{
    /// <summary>
    /// An order for an individual field that is applied to a query.
    /// </summary>
    [DataContract(Name = "QueryOrder")]
    [Preserve]
    public class QueryOrder
    {
        /// <summary>
        /// Values of Field.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum FieldEnum
        {
            /// <summary>
            /// Enum MaxPlayers for value: MaxPlayers
            /// </summary>
            [EnumMember(Value = "MaxPlayers")]
            MaxPlayers = 1,

            /// <summary>
            /// Enum AvailableSlots for value: AvailableSlots
            /// </summary>
            [EnumMember(Value = "AvailableSlots")]
            AvailableSlots = 2,

            /// <summary>
            /// Enum Name for value: Name
            /// </summary>
            [EnumMember(Value = "Name")]
            Name = 3,

            /// <summary>
            /// Enum Created for value: Created
            /// </summary>
            [EnumMember(Value = "Created")]
            Created = 4,

            /// <summary>
            /// Enum LastUpdated for value: LastUpdated
            /// </summary>
            [EnumMember(Value = "LastUpdated")]
            LastUpdated = 5,

            /// <summary>
            /// Enum S1 for value: S1
            /// </summary>
            [EnumMember(Value = "S1")]
            S1 = 6,

            /// <summary>
            /// Enum S2 for value: S2
            /// </summary>
            [EnumMember(Value = "S2")]
            S2 = 7,

            /// <summary>
            /// Enum S3 for value: S3
            /// </summary>
            [EnumMember(Value = "S3")]
            S3 = 8,

            /// <summary>
            /// Enum S4 for value: S4
            /// </summary>
            [EnumMember(Value = "S4")]
            S4 = 9,

            /// <summary>
            /// Enum S5 for value: S5
            /// </summary>
            [EnumMember(Value = "S5")]
            S5 = 10,

            /// <summary>
            /// Enum N1 for value: N1
            /// </summary>
            [EnumMember(Value = "N1")]
            N1 = 11,

            /// <summary>
            /// Enum N2 for value: N2
            /// </summary>
            [EnumMember(Value = "N2")]
            N2 = 12,

            /// <summary>
            /// Enum N3 for value: N3
            /// </summary>
            [EnumMember(Value = "N3")]
            N3 = 13,

            /// <summary>
            /// Enum N4 for value: N4
            /// </summary>
            [EnumMember(Value = "N4")]
            N4 = 14,

            /// <summary>
            /// Enum N5 for value: N5
            /// </summary>
            [EnumMember(Value = "N5")]
            N5 = 15
        }

        /// <summary>
        /// Whether to sort in ascending order.
        /// </summary>
        /// <value>Whether to sort in ascending order.</value>
        [DataMember(Name = "asc", EmitDefaultValue = true)]
        [Preserve]
        public bool Asc { get; set; }

        /// <summary>
        /// The name of the field to order on.
        /// </summary>
        /// <value>The name of the field to order on.</value>
        [DataMember(Name = "field", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public FieldEnum Field { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryOrder" /> class.
        /// </summary>
        /// <param name="asc">Whether to sort in ascending order.</param>
        /// <param name="field">The name of the field to order on (required).</param>
        [Preserve]
        public QueryOrder(bool asc = default(bool), FieldEnum field = default(FieldEnum))
        {
            this.Asc = asc;
            this.Field = field;
        }
    }
}
