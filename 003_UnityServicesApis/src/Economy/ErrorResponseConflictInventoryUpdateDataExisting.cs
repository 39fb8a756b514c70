/*
 * Describes the inventory item that an update conflicted with: the player's inventory item
 * identifier, the inventory item identifier, free-form instance data, the write lock, and created
 * and modified metadata. The constructor checks the five required reference arguments in
 * declaration order and throws ArgumentNullException at the first null. Only after that does it
 * store instanceData, which may be null. Every parameter defaults to null, so leaving out any
 * required one fails construction.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// ErrorResponseConflictInventoryUpdateDataExisting
    /// </summary>
    [DataContract(Name = "error_response_conflict_inventory_update_data_existing")]
    [Preserve]
    public class ErrorResponseConflictInventoryUpdateDataExisting
    {
        /// <summary>
        /// Gets or Sets PlayersInventoryItemId
        /// </summary>
        [DataMember(Name = "playersInventoryItemId", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string PlayersInventoryItemId { get; set; }

        /// <summary>
        /// Gets or Sets InventoryItemId
        /// </summary>
        [DataMember(Name = "inventoryItemId", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string InventoryItemId { get; set; }

        /// <summary>
        /// Gets or Sets InstanceData
        /// </summary>
        [DataMember(Name = "instanceData", EmitDefaultValue=true)]
        [Preserve]
        public object InstanceData { get; set; }

        /// <summary>
        /// Gets or Sets WriteLock
        /// </summary>
        [DataMember(Name = "writeLock", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string WriteLock { get; set; }

        /// <summary>
        /// Gets or Sets Created
        /// </summary>
        [DataMember(Name = "created", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public ModifiedMetadata Created { get; set; }

        /// <summary>
        /// Gets or Sets Modified
        /// </summary>
        [DataMember(Name = "modified", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public ModifiedMetadata Modified { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResponseConflictInventoryUpdateDataExisting" /> class.
        /// </summary>
        /// <param name="playersInventoryItemId">playersInventoryItemId (required).</param>
        /// <param name="inventoryItemId">inventoryItemId (required).</param>
        /// <param name="instanceData">instanceData.</param>
        /// <param name="writeLock">writeLock (required).</param>
        /// <param name="created">created (required).</param>
        /// <param name="modified">modified (required).</param>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        [Preserve]
        public ErrorResponseConflictInventoryUpdateDataExisting(string playersInventoryItemId = default(string), string inventoryItemId = default(string), object instanceData = default(object), string writeLock = default(string), ModifiedMetadata created = default(ModifiedMetadata), ModifiedMetadata modified = default(ModifiedMetadata))
        {
            // Checked first, so if several required arguments are null the exception names
            // playersInventoryItemId.
            if (playersInventoryItemId == null)
                throw new ArgumentNullException("playersInventoryItemId is a required property for ErrorResponseConflictInventoryUpdateDataExisting and cannot be null");
            
            PlayersInventoryItemId = playersInventoryItemId;
            // A separate check from the first identifier, so each missing identifier is reported
            // by its own message.
            if (inventoryItemId == null)
                throw new ArgumentNullException("inventoryItemId is a required property for ErrorResponseConflictInventoryUpdateDataExisting and cannot be null");
            
            InventoryItemId = inventoryItemId;
            // The write lock must be present. Only null is rejected, so an empty string passes
            // this check.
            if (writeLock == null)
                throw new ArgumentNullException("writeLock is a required property for ErrorResponseConflictInventoryUpdateDataExisting and cannot be null");
            
            WriteLock = writeLock;
            // Created and modified are each checked for null on their own. The constructor does
            // not compare their contents.
            if (created == null)
                throw new ArgumentNullException("created is a required property for ErrorResponseConflictInventoryUpdateDataExisting and cannot be null");
            
            Created = created;
            // Modified is the last required check, so passing it means all five required reference
            // properties have been set.
            if (modified == null)
                throw new ArgumentNullException("modified is a required property for ErrorResponseConflictInventoryUpdateDataExisting and cannot be null");
            
            Modified = modified;
            // Instance data is typed as object and assigned last with no check, so it may be null
            // or any value. Its data member has no IsRequired flag, unlike the other five.
            // EmitDefaultValue is true, so a null value is still written out when serialized.
            InstanceData = instanceData;
        }
    }
}
