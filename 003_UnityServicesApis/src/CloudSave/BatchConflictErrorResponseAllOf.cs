using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    [DataContract(Name = "BatchConflictErrorResponse_allOf")]
    [Preserve]
    public class BatchConflictErrorResponseAllOf
    {
        /// <summary>
        /// Gets or Sets Data
        /// </summary>
        [DataMember(Name="data", EmitDefaultValue=false)]
        [Preserve]
        public List<ConflictErrorResponseData> Data { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BatchConflictErrorResponseAllOf" /> class.
        /// </summary>
        /// <param name="data">data.</param>
        [Preserve]
        public BatchConflictErrorResponseAllOf(List<ConflictErrorResponseData> data = null)
        {
            this.Data = data;
        }
    }
}
