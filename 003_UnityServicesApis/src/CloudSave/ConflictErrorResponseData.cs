using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// ConflictErrorResponseData
    /// </summary>
    [DataContract(Name = "ConflictErrorResponseData")]
    [Preserve]
    public class ConflictErrorResponseData
    {
        /// <summary>
        /// Gets or Sets Attempted
        /// </summary>
        [DataMember(Name = "attempted", EmitDefaultValue = false)]
        [Preserve]
        public AttemptedItem Attempted { get; set; }

        /// <summary>
        /// Gets or Sets Existing
        /// </summary>
        [DataMember(Name = "existing", EmitDefaultValue = false)]
        [Preserve]
        public Item Existing { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConflictErrorResponseData" /> class.
        /// </summary>
        /// <param name="attempted">attempted.</param>
        /// <param name="existing">existing.</param>
        [Preserve]
        public ConflictErrorResponseData(AttemptedItem attempted = null, Item existing = null)
        {
            // Both parts are optional and either may be null. EmitDefaultValue is false, so a null
            // part is omitted when writing JSON. Readers must null-check each before use.
            Attempted = attempted;
            Existing = existing;
        }
    }

}
