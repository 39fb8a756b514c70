using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Lobbies
{
    /// <summary>
    /// A filter for an individual field that is applied to a query.
    /// </summary>
    [DataContract(Name = "QueryFilter")]
    [Preserve]
    public class QueryFilter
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
        /// Values of Op.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum OpEnum
        {
            /// <summary>
            /// Enum CONTAINS for value: CONTAINS
            /// </summary>
            [EnumMember(Value = "CONTAINS")]
            CONTAINS = 1,

            /// <summary>
            /// Enum EQ for value: EQ
            /// </summary>
            [EnumMember(Value = "EQ")]
            EQ = 2,

            /// <summary>
            /// Enum NE for value: NE
            /// </summary>
            [EnumMember(Value = "NE")]
            NE = 3,

            /// <summary>
            /// Enum LT for value: LT
            /// </summary>
            [EnumMember(Value = "LT")]
            LT = 4,

            /// <summary>
            /// Enum LE for value: LE
            /// </summary>
            [EnumMember(Value = "LE")]
            LE = 5,

            /// <summary>
            /// Enum GT for value: GT
            /// </summary>
            [EnumMember(Value = "GT")]
            GT = 6,

            /// <summary>
            /// Enum GE for value: GE
            /// </summary>
            [EnumMember(Value = "GE")]
            GE = 7
        }

        /// <summary>
        /// The name of the field to filter on (a built-in field or an index S1-S5, N1-N5).
        /// </summary>
        /// <value>The name of the field to filter on (a built-in field or an index S1-S5, N1-N5).</value>
        [DataMember(Name = "field", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public FieldEnum Field { get; set; }

        /// <summary>
        /// The value to compare to the field being filtered.
        /// </summary>
        /// <value>The value to compare to the field being filtered.</value>
        [DataMember(Name = "value", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Value { get; set; }

        /// <summary>
        /// The operator used to compare the field to the value.
        /// </summary>
        /// <value>The operator used to compare the field to the value.</value>
        [DataMember(Name = "op", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public OpEnum Op { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryFilter" /> class.
        /// </summary>
        /// <param name="field">The name of the field to filter on (a built-in field or an index S1-S5, N1-N5) (required).</param>
        /// <param name="value">The value to compare to the field being filtered (required).</param>
        /// <param name="op">The operator used to compare the field to the value (required).</param>
        [Preserve]
        public QueryFilter(FieldEnum field = default(FieldEnum), string value = default(string), OpEnum op = default(OpEnum))
        {
            this.Field = field;
            // to ensure "value" is required (not null)
            if (value == null)
            {
                throw new ArgumentNullException("value is a required property for QueryFilter and cannot be null");
            }
            this.Value = value;
            this.Op = op;
        }
    }
}
