using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    [DataContract(Name = "BasicErrorResponse_allOf")]
    [Preserve]
    public class BasicErrorResponseAllOf
    {
        /// <summary>
        /// Gets or Sets Details
        /// </summary>
        [DataMember(Name="details", EmitDefaultValue=false)]
        [Preserve]
        public List<object> Details { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicErrorResponseAllOf" /> class.
        /// </summary>
        /// <param name="details">details.</param>
        [Preserve]
        public BasicErrorResponseAllOf(List<object> details = null)
        {
            this.Details = details;
        }
    }
}
