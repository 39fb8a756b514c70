namespace Unity.Services.Apis.Multiplay
{
    using System;
    using System.Runtime.Serialization;
    using UnityEngine.Scripting;

    /// <summary>
    /// Success response to the allocation.
    /// </summary>
    [DataContract(Name = "multiplay.allocations.AllocateResponse")]
    [Preserve]
    public class MultiplayAllocationsAllocateResponse 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MultiplayAllocationsAllocateResponse" /> class.
        /// </summary>
        /// <param name="allocationId">The allocation Id allocation..</param>
        /// <param name="href">An href pointing at the created  resource..</param>
        [Preserve]
        public MultiplayAllocationsAllocateResponse(string allocationId = default(string), string href = default(string))
        {
            // to ensure "allocationId" is required (not null)
            if (allocationId == null)
            {
                throw new ArgumentNullException("allocationId is a required property for MultiplayAllocationsAllocateResponse and cannot be null");
            }
            this.AllocationId = allocationId;
            // to ensure "href" is required (not null)
            if (href == null)
            {
                throw new ArgumentNullException("href is a required property for MultiplayAllocationsAllocateResponse and cannot be null");
            }
            this.Href = href;
        }
        
        /// <summary>
        /// The allocation Id allocation.
        /// </summary>
        /// <value>The allocation Id allocation.</value>
        [DataMember(Name = "allocationId", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string AllocationId { get; set; }

        /// <summary>
        /// An href pointing at the created  resource.
        /// </summary>
        /// <value>An href pointing at the created  resource.</value>
        [DataMember(Name = "href", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Href { get; set; }
    
    }
}
