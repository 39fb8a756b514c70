using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// A condition on one indexed key of a query, and the sort direction for it.
    /// </summary>
    [DataContract(Name = "FieldFilter")]
    [Preserve]
    public class FieldFilter
    {
        /// <summary>
        /// Values of Op.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum OpEnum
        {
            /// <summary>
            /// Enum EQ for value: EQ
            /// </summary>
            [EnumMember(Value = "EQ")]
            EQ = 1,

            /// <summary>
            /// Enum NE for value: NE
            /// </summary>
            [EnumMember(Value = "NE")]
            NE = 2,

            /// <summary>
            /// Enum LT for value: LT
            /// </summary>
            [EnumMember(Value = "LT")]
            LT = 3,

            /// <summary>
            /// Enum LE for value: LE
            /// </summary>
            [EnumMember(Value = "LE")]
            LE = 4,

            /// <summary>
            /// Enum GT for value: GT
            /// </summary>
            [EnumMember(Value = "GT")]
            GT = 5,

            /// <summary>
            /// Enum GE for value: GE
            /// </summary>
            [EnumMember(Value = "GE")]
            GE = 6
        }

        /// <summary>
        /// The indexed key to filter on.
        /// </summary>
        /// <value>The indexed key to filter on.</value>
        [DataMember(Name = "key", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Key { get; set; }

        /// <summary>
        /// The value to compare the key's value to.
        /// </summary>
        /// <value>The value to compare the key's value to.</value>
        [DataMember(Name = "value", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public object Value { get; set; }

        /// <summary>
        /// The comparison to apply.
        /// </summary>
        /// <value>The comparison to apply.</value>
        [DataMember(Name = "op", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public OpEnum Op { get; set; }

        /// <summary>
        /// Whether results are sorted ascending on this key.
        /// </summary>
        /// <value>Whether results are sorted ascending on this key.</value>
        [DataMember(Name = "asc", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public bool Asc { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldFilter" /> class.
        /// </summary>
        /// <param name="key">The indexed key to filter on (required).</param>
        /// <param name="value">The value to compare the key's value to (required).</param>
        /// <param name="op">The comparison to apply (required).</param>
        /// <param name="asc">Whether results are sorted ascending on this key (required).</param>
        [Preserve]
        public FieldFilter(string key = default(string), object value = default(object), OpEnum op = default(OpEnum), bool asc = default(bool))
        {
            // to ensure "key" is required (not null)
            if (key == null)
            {
                throw new ArgumentNullException("key is a required property for FieldFilter and cannot be null");
            }
            this.Key = key;
            // to ensure "value" is required (not null)
            if (value == null)
            {
                throw new ArgumentNullException("value is a required property for FieldFilter and cannot be null");
            }
            this.Value = value;
            this.Op = op;
            this.Asc = asc;
        }
    }
}
