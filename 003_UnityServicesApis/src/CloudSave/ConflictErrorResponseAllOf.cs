using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// ConflictErrorResponseAllOf
    /// </summary>
    [DataContract(Name = "ConflictErrorResponse_allOf")]
    [Preserve]
    public class ConflictErrorResponseAllOf
    {
        /// <summary>
        /// Gets or Sets Data
        /// </summary>
        [DataMember(Name = "data", EmitDefaultValue = false)]
        [Preserve]
        public ConflictErrorResponseData Data { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConflictErrorResponseAllOf" /> class.
        /// </summary>
        /// <param name="data">data.</param>
        [Preserve]
        public ConflictErrorResponseAllOf(ConflictErrorResponseData data = null)
        {
            // No null check, because data is optional here. With EmitDefaultValue false, a null
            // Data is left out of the JSON rather than written as null.
            Data = data;
        }
    }

}
