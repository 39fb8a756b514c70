using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using UnityEngine.Scripting;
using Formatting = Newtonsoft.Json.Formatting;

namespace Unity.Services.Apis.Economy
{
    /// <summary>
    /// Reward
    /// </summary>
    [DataContract(Name = "reward")]
    [Preserve]
    public class Reward
    {
        /// <summary>
        /// Gets or Sets ResourceId
        /// </summary>
        [DataMember(Name = "resourceId", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string ResourceId { get; set; }

        /// <summary>
        /// Gets or Sets Amount
        /// </summary>
        [DataMember(Name = "amount", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public int Amount { get; set; }

        /// <summary>
        /// Gets or Sets DefaultInstanceData
        /// </summary>
        [DataMember(Name = "defaultInstanceData", EmitDefaultValue = true)]
        [System.ObsoleteAttribute]
        [Preserve]
        public Object DefaultInstanceData { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Reward" /> class.
        /// </summary>
        /// <param name="resourceId">resourceId (required).</param>
        /// <param name="amount">amount (required).</param>
        /// <param name="defaultInstanceData">defaultInstanceData.</param>
        [Preserve]
        public Reward(string resourceId = default(string), int amount = default(int), Object defaultInstanceData = default(Object))
        {
            // to ensure "resourceId" is required (not null)
            if (resourceId == null)
            {
                // Only resourceId is checked. Calling the constructor with all defaults always
                // throws here, because its default is null.
                throw new ArgumentNullException("resourceId is a required property for Reward and cannot be null");
            }
            this.ResourceId = resourceId;
            // Amount is not range-checked; zero and negative values are stored as given.
            this.Amount = amount;
            // The obsolete field is optional and may stay null.
            this.DefaultInstanceData = defaultInstanceData;
        }
    }
}
