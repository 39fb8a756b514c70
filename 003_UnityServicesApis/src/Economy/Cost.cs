//------------------------------------------------------------------------------
// THIS FILE IS AUTO GENERATED. DO NOT EDIT.
//------------------------------------------------------------------------------
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// A Cost resolves a value for an item.
    /// </summary>
    [DataContract(Name="cost")]
    [Preserve]
    public class Cost
    {
        /// <summary>
        /// The identifier of the Currency or InventoryItem the Player needs to spend.
        /// </summary>
        [DataMember(Name="resourceId", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public string ResourceId { get; set; }

        /// <summary>
        /// The amount of Currency or InventoryItems the Player needs to possess.
        /// </summary>
        [DataMember(Name="amount", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public int Amount { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Cost" /> class.
        /// </summary>
        /// <param name="resourceId">The identifier of the Currency or InventoryItem the Player needs to spend. (required).</param>
        /// <param name="amount">The amount of Currency or InventoryItems the Player needs to possess. (required).</param>
        [Preserve]
        public Cost(string resourceId = default(string), int amount = default(int))
        {
            // to ensure "resourceId" is required (not null)
            if (resourceId == null)
            {
                throw new ArgumentNullException("resourceId is a required property for Cost and cannot be null");
            }
            else
            {
                this.ResourceId = resourceId;
            }
            this.Amount = amount;
        }
    }
}
