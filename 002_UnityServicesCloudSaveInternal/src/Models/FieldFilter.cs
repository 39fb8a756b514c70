using UnityEngine.Scripting;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Unity.Services.CloudSave.Internal.Http;

namespace Unity.Services.CloudSave.Internal.Models
{
    /// <summary>
    /// A condition on one indexed key of a query, and the sort direction for it.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [DataContract(Name = "FieldFilter")]
    internal class FieldFilter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FieldFilter" /> class.
        /// </summary>
        /// <param name="key">The indexed key to filter on (required).</param>
        /// <param name="value">The value to compare the key's value to (required).</param>
        /// <param name="op">The comparison: EQ, NE, LT, LE, GT or GE (required).</param>
        /// <param name="asc">Whether results are sorted ascending on this key (required).</param>
        [UnityEngine.Scripting.Preserve]
        public FieldFilter(string key, object value, string op, bool asc)
        {
            this.Key = key;
            this.Value = value;
            this.Op = op;
            this.Asc = asc;
        }

        /// <summary>
        /// The indexed key to filter on.
        /// </summary>
        /// <value>The indexed key to filter on.</value>
        [DataMember(Name = "key", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public string Key { get; }

        /// <summary>
        /// The value to compare the key's value to.
        /// </summary>
        /// <value>The value to compare the key's value to.</value>
        [DataMember(Name = "value", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public object Value { get; }

        /// <summary>
        /// The comparison: EQ, NE, LT, LE, GT or GE.
        /// </summary>
        /// <value>The comparison: EQ, NE, LT, LE, GT or GE.</value>
        [DataMember(Name = "op", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public string Op { get; }

        /// <summary>
        /// Whether results are sorted ascending on this key.
        /// </summary>
        /// <value>Whether results are sorted ascending on this key.</value>
        [DataMember(Name = "asc", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public bool Asc { get; }
    }
}
