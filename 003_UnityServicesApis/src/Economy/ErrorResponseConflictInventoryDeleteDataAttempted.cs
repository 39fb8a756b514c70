using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// ErrorResponseConflictInventoryDeleteDataAttempted
    /// </summary>
    [DataContract(Name = "error_response_conflict_inventory_delete_data_attempted")]
    [Preserve]
    public class ErrorResponseConflictInventoryDeleteDataAttempted
    {
        /// <summary>
        /// Ensure the write operation is being performed against an expected state.
        /// </summary>
        /// <value>Ensure the write operation is being performed against an expected state.</value>
        [DataMember(Name = "writeLock", EmitDefaultValue=false)]
        [Preserve]
        public string WriteLock { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResponseConflictInventoryDeleteDataAttempted" /> class.
        /// </summary>
        /// <param name="writeLock">Ensure the write operation is being performed against an expected state..</param>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [Preserve]
        public ErrorResponseConflictInventoryDeleteDataAttempted(string writeLock = default(string))
        {
            // No check is made, so writeLock may be null. With EmitDefaultValue=false, a null
            // value is omitted from output. The value is stored as given and never compared here.
            WriteLock = writeLock;
        }
    }
}
