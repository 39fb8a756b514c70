using System;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using UnityEngine.Scripting;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Unity.Services.Apis.Economy;
using Unity.Services.Apis.Economy.Client;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// InventoryItemResource
    /// </summary>
    [DataContract(Name = "inventory-item-resource")]
    [Preserve]
    public class InventoryItemResource
    {
        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TypeEnum
        {
            /// <summary>
            /// Enum INVENTORYITEM for value: INVENTORY_ITEM
            /// </summary>
            [EnumMember(Value = "INVENTORY_ITEM")]
            INVENTORYITEM = 1
        }
        /// <summary>
        /// Gets or Sets Type
        /// </summary>
        [DataMember(Name = "type", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public TypeEnum Type { get; set; }

        /// <summary>
        /// A string representing the Inventory Item Id. This is supplied by the creator when adding an Item in the Economy service.
        /// </summary>
        /// <value>A string representing the Inventory Item Id. This is supplied by the creator when adding an Item in the Economy service.</value>
        [DataMember(Name = "id", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Id { get; set; }

        /// <summary>
        /// Friendly string name for the Inventory Item Id. This is supplied by the creator when adding an Item in the Economy service.
        /// </summary>
        /// <value>Friendly string name for the Inventory Item Id. This is supplied by the creator when adding an Item in the Economy service.</value>
        [DataMember(Name = "name", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets Created
        /// </summary>
        [DataMember(Name = "created", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public ModifiedMetadata Created { get; set; }

        /// <summary>
        /// Gets or Sets Modified
        /// </summary>
        [DataMember(Name = "modified", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public ModifiedMetadata Modified { get; set; }

        /// <summary>
        /// The Custom metadata set by an admin in the cloud dashboard.
        /// </summary>
        /// <value>The Custom metadata set by an admin in the cloud dashboard.</value>
        [DataMember(Name = "customData", EmitDefaultValue = true)]
        [Preserve]
        public object CustomData { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="InventoryItemResource" /> class.
        /// </summary>
        /// <param name="id">A string representing the Inventory Item Id. This is supplied by the creator when adding an Item in the Economy service. (required).</param>
        /// <param name="name">Friendly string name for the Inventory Item Id. This is supplied by the creator when adding an Item in the Economy service. (required).</param>
        /// <param name="type">type (required).</param>
        /// <param name="created">created (required).</param>
        /// <param name="modified">modified (required).</param>
        /// <param name="customData">The Custom metadata set by an admin in the cloud dashboard..</param>
        [Preserve]
        public InventoryItemResource(string id = default(string), string name = default(string), TypeEnum type = default(TypeEnum), ModifiedMetadata created = default(ModifiedMetadata), ModifiedMetadata modified = default(ModifiedMetadata), object customData = default(object))
        {
            // to ensure "id" is required (not null)
            if (id == null)
            {
                throw new ArgumentNullException("id is a required property for InventoryItemResource and cannot be null");
            }
            this.Id = id;
            // to ensure "name" is required (not null)
            if (name == null)
            {
                throw new ArgumentNullException("name is a required property for InventoryItemResource and cannot be null");
            }
            this.Name = name;
            this.Type = type;
            // to ensure "created" is required (not null)
            if (created == null)
            {
                throw new ArgumentNullException("created is a required property for InventoryItemResource and cannot be null");
            }
            this.Created = created;
            // to ensure "modified" is required (not null)
            if (modified == null)
            {
                throw new ArgumentNullException("modified is a required property for InventoryItemResource and cannot be null");
            }
            this.Modified = modified;
            this.CustomData = customData;
        }
    }
}
