using UnityEngine.Scripting;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Unity.Services.CloudSave.Internal.Http;

namespace Unity.Services.CloudSave.Internal.Models
{
    /// <summary>
    /// Body of a query over indexed keys.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [DataContract(Name = "QueryIndexBody")]
    internal class QueryIndexBody
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QueryIndexBody" /> class.
        /// </summary>
        /// <param name="fields">The conditions every result must meet (required).</param>
        /// <param name="returnKeys">The keys to return for each result; all keys when not set.</param>
        /// <param name="offset">How many results to skip.</param>
        /// <param name="limit">How many results to return at most.</param>
        /// <param name="sampleSize">When set, a random sample of this many results is returned.</param>
        [UnityEngine.Scripting.Preserve]
        public QueryIndexBody(List<FieldFilter> fields, List<string> returnKeys = default, int offset = default, int limit = default, int sampleSize = default)
        {
            this.Fields = fields;
            this.ReturnKeys = returnKeys;
            this.Offset = offset;
            this.Limit = limit;
            this.SampleSize = sampleSize;
        }

        /// <summary>
        /// The conditions every result must meet.
        /// </summary>
        /// <value>The conditions every result must meet.</value>
        [DataMember(Name = "fields", IsRequired = true, EmitDefaultValue = true)]
        [UnityEngine.Scripting.Preserve]
        public List<FieldFilter> Fields { get; }

        /// <summary>
        /// The keys to return for each result; all keys when not set.
        /// </summary>
        /// <value>The keys to return for each result; all keys when not set.</value>
        [DataMember(Name = "returnKeys", EmitDefaultValue = false)]
        [UnityEngine.Scripting.Preserve]
        public List<string> ReturnKeys { get; }

        /// <summary>
        /// How many results to skip.
        /// </summary>
        /// <value>How many results to skip.</value>
        [DataMember(Name = "offset", EmitDefaultValue = false)]
        [UnityEngine.Scripting.Preserve]
        public int Offset { get; }

        /// <summary>
        /// How many results to return at most.
        /// </summary>
        /// <value>How many results to return at most.</value>
        [DataMember(Name = "limit", EmitDefaultValue = false)]
        [UnityEngine.Scripting.Preserve]
        public int Limit { get; }

        /// <summary>
        /// When set, a random sample of this many results is returned.
        /// </summary>
        /// <value>When set, a random sample of this many results is returned.</value>
        [DataMember(Name = "sampleSize", EmitDefaultValue = false)]
        [UnityEngine.Scripting.Preserve]
        public int SampleSize { get; }
    }
}
