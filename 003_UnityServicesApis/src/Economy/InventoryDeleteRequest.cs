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
    /// InventoryDeleteRequest
    /// </summary>
    [DataContract(Name = "inventory-delete-request")]
    [Preserve]
    public class InventoryDeleteRequest
    {
        /// <summary>
        /// A string representing the last known state of the Inventory Item.  This is used to prevent race conditions.
        /// </summary>
        /// <value>A string representing the last known state of the Inventory Item.  This is used to prevent race conditions.</value>
        [DataMember(Name = "writeLock", EmitDefaultValue = false)]
        [System.Obsolete]
        [Preserve]
        public string WriteLock { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="InventoryDeleteRequest" /> class.
        /// </summary>
        /// <param name="writeLock">A string representing the last known state of the Inventory Item.  This is used to prevent race conditions..</param>
        [Preserve]
        public InventoryDeleteRequest(string writeLock = default(string))
        {
            this.WriteLock = writeLock;
        }
    }
}
