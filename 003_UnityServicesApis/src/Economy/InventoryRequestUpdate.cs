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
    /// InventoryRequestUpdate
    /// </summary>
    [DataContract(Name = "inventory-request-update")]
    [Preserve]
    public class InventoryRequestUpdate
    {
        /// <summary>
        /// Custom data object that contains information relating to this Inventory Item Instance.
        /// </summary>
        /// <value>Custom data object that contains information relating to this Inventory Item Instance.</value>
        [DataMember(Name = "instanceData", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public object InstanceData { get; set; }

        /// <summary>
        /// A string representing the last known state of the Inventory Item Instance.  This is used to prevent race conditions.
        /// </summary>
        /// <value>A string representing the last known state of the Inventory Item Instance.  This is used to prevent race conditions.</value>
        [DataMember(Name = "writeLock", EmitDefaultValue = false)]
        [Preserve]
        public string WriteLock { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="InventoryRequestUpdate" /> class.
        /// </summary>
        /// <param name="instanceData">Custom data object that contains information relating to this Inventory Item Instance. (required).</param>
        /// <param name="writeLock">A string representing the last known state of the Inventory Item Instance.  This is used to prevent race conditions..</param>
        [Preserve]
        public InventoryRequestUpdate(object instanceData = default(object), string writeLock = default(string))
        {
            this.InstanceData = instanceData;
            this.WriteLock = writeLock;
        }
    }
}
