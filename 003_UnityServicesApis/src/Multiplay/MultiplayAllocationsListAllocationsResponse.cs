namespace Unity.Services.Apis.Multiplay
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using UnityEngine.Scripting;

    /// <summary>
    /// Success of the request.
    /// </summary>
    [DataContract(Name = "multiplay.allocations.ListAllocationsResponse")]
    [Preserve]
    public class MultiplayAllocationsListAllocationsResponse 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MultiplayAllocationsListAllocationsResponse" /> class.
        /// </summary>
        /// <param name="allocations">Array of allocations.  If no results are found, you get an empty array. (required).</param>
        /// <param name="pagination">pagination (required).</param>
        [Preserve]
        public MultiplayAllocationsListAllocationsResponse(List<MultiplayAllocationsAllocation> allocations = default(List<MultiplayAllocationsAllocation>), MultiplayAllocationsPagination pagination = default(MultiplayAllocationsPagination))
        {
            // to ensure "allocations" is required (not null)
            if (allocations == null)
            {
                throw new ArgumentNullException("allocations is a required property for MultiplayAllocationsListAllocationsResponse and cannot be null");
            }
            this.Allocations = allocations;
            // to ensure "pagination" is required (not null)
            if (pagination == null)
            {
                throw new ArgumentNullException("pagination is a required property for MultiplayAllocationsListAllocationsResponse and cannot be null");
            }
            this.Pagination = pagination;
        }
        
        /// <summary>
        /// Array of allocations.  If no results are found, you get an empty array.
        /// </summary>
        /// <value>Array of allocations.  If no results are found, you get an empty array.</value>
        [DataMember(Name = "allocations", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<MultiplayAllocationsAllocation> Allocations { get; set; }

        /// <summary>
        /// Gets or Sets Pagination
        /// </summary>
        [DataMember(Name = "pagination", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public MultiplayAllocationsPagination Pagination { get; set; }
    
    }
}
