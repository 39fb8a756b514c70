/*
 * Pairs the add-inventory request that was attempted with the existing inventory item it
 * conflicted with, as the data of an inventory update conflict. The constructor requires attempted
 * and throws ArgumentNullException when it is null. Existing is stored as given, null included.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// ErrorResponseConflictInventoryUpdateData
    /// </summary>
    [DataContract(Name = "error_response_conflict_inventory_update_data")]
    [Preserve]
    public class ErrorResponseConflictInventoryUpdateData
    {
        /// <summary>
        /// Gets or Sets Attempted
        /// </summary>
        [DataMember(Name = "attempted", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public AddInventoryRequest Attempted { get; set; }

        /// <summary>
        /// Gets or Sets Existing
        /// </summary>
        [DataMember(Name = "existing", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public ErrorResponseConflictInventoryUpdateDataExisting Existing { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResponseConflictInventoryUpdateData" /> class.
        /// </summary>
        /// <param name="attempted">attempted (required).</param>
        /// <param name="existing">existing.</param>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [Preserve]
        public ErrorResponseConflictInventoryUpdateData(AddInventoryRequest attempted = default(AddInventoryRequest), ErrorResponseConflictInventoryUpdateDataExisting existing = default(ErrorResponseConflictInventoryUpdateDataExisting))
        {
            // With no arguments both parameters are null, so a parameterless call stops here.
            if (attempted == null)
                throw new ArgumentNullException("attempted is a required property for ErrorResponseConflictInventoryUpdateData and cannot be null");
            
            Attempted = attempted;
            // No check comes before this assignment, so Existing may be null after construction,
            // and code that reads it should allow for that.
            Existing = existing;
        }
    }
}
