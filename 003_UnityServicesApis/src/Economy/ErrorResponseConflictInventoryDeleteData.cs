/*
 * Pairs the delete that was attempted, which holds only an optional write lock, with the inventory
 * item response that already exists, for an inventory delete conflict. Unlike the update and
 * currency data types, the constructor requires both parts. It throws ArgumentNullException if
 * either is null, checking attempted first.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// ErrorResponseConflictInventoryDeleteData
    /// </summary>
    [DataContract(Name = "error_response_conflict_inventory_delete_data")]
    [Preserve]
    public class ErrorResponseConflictInventoryDeleteData
    {
        /// <summary>
        /// Gets or Sets Attempted
        /// </summary>
        [DataMember(Name = "attempted", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public ErrorResponseConflictInventoryDeleteDataAttempted Attempted { get; set; }

        /// <summary>
        /// Gets or Sets Existing
        /// </summary>
        [DataMember(Name = "existing", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public InventoryResponse Existing { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResponseConflictInventoryDeleteData" /> class.
        /// </summary>
        /// <param name="attempted">attempted (required).</param>
        /// <param name="existing">existing (required).</param>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [Preserve]
        public ErrorResponseConflictInventoryDeleteData(ErrorResponseConflictInventoryDeleteDataAttempted attempted = default(ErrorResponseConflictInventoryDeleteDataAttempted), InventoryResponse existing = default(InventoryResponse))
        {
            // Checked first, so when both arguments are null the exception reports attempted.
            if (attempted == null)
                throw new ArgumentNullException("attempted is a required property for ErrorResponseConflictInventoryDeleteData and cannot be null");
            
            Attempted = attempted;
            // Existing is checked only after attempted has been stored. A throw here still aborts
            // construction, so no half-built object is returned.
            if (existing == null)
                throw new ArgumentNullException("existing is a required property for ErrorResponseConflictInventoryDeleteData and cannot be null");
            
            // Both properties are non-null at the end of construction, though the public setters
            // can change that later.
            Existing = existing;
        }
    }
}
