using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// QueryIndexBody
    /// </summary>
    [DataContract(Name = "QueryIndexBody")]
    [Preserve]
    public class QueryIndexBody
    {
        /// <summary>
        /// Gets or Sets Fields
        /// </summary>
        [DataMember(Name = "fields", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<FieldFilter> Fields { get; set; }

        /// <summary>
        /// Gets or Sets ReturnKeys
        /// </summary>
        [DataMember(Name = "returnKeys", EmitDefaultValue = false)]
        [Preserve]
        public List<string> ReturnKeys { get; set; }

        /// <summary>
        /// Gets or Sets Offset
        /// </summary>
        [DataMember(Name = "offset", EmitDefaultValue = false)]
        [Preserve]
        public int Offset { get; set; }

        /// <summary>
        /// Gets or Sets Limit
        /// </summary>
        [DataMember(Name = "limit", EmitDefaultValue = false)]
        [Preserve]
        public int Limit { get; set; }

        /// <summary>
        /// Gets or Sets SampleSize
        /// </summary>
        [DataMember(Name = "sampleSize", EmitDefaultValue = false)]
        [Preserve]
        public int SampleSize { get; set; }



        /// <summary>
        /// Initializes a new instance of the <see cref="QueryIndexBody" /> class.
        /// </summary>
        /// <param name="fields">fields.</param>
        /// <param name="returnKeys">returnKeys.</param>
        /// <param name="offset">offset.</param>
        /// <param name="limit">limit.</param>
        /// <param name="sampleSize">sampleSize.</param>
        [Preserve]
        public QueryIndexBody(List<FieldFilter> fields = null, List<string> returnKeys = null, int offset = default(int), int limit = default(int), int sampleSize = default(int))
        {
            // to ensure "fields" is required (not null)
            if (fields == null)
            {
                // The message string is passed as the parameter name, so it appears in the
                // exception's ParamName.
                throw new ArgumentNullException("fields is a required property for QueryIndexBody and cannot be null");
            }
            // An empty fields list passes. Only null is rejected.
            Fields = fields;
            // A null ReturnKeys is omitted from the request JSON because EmitDefaultValue is
            // false.
            ReturnKeys = returnKeys;
            // Offset, Limit and SampleSize are ints with EmitDefaultValue false. A value of 0 is
            // left out of the JSON entirely, so 0 is never sent explicitly.
            Offset = offset;
            Limit = limit;
            SampleSize = sampleSize;
        }
    }

}
