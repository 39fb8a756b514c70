using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// DeleteConflictErrorResponseAllOf
    /// </summary>
    [DataContract(Name = "DeleteConflictErrorResponse_allOf")]
    [Preserve]
    public class DeleteConflictErrorResponseAllOf
    {
        /// <summary>
        /// Gets or Sets Data
        /// </summary>
        [DataMember(Name = "data", EmitDefaultValue = false)]
        [Preserve]
        public DeleteConflictErrorResponseAllOfData Data { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteConflictErrorResponseAllOf" /> class.
        /// </summary>
        /// <param name="data">data.</param>
        [Preserve]
        public DeleteConflictErrorResponseAllOf(DeleteConflictErrorResponseAllOfData data = null)
        {
            // No null check, because data is optional here. With EmitDefaultValue false, a null
            // Data is dropped from the JSON instead of being written as null.
            Data = data;
        }
    }

}
