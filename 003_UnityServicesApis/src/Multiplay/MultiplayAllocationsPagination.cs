namespace Unity.Services.Apis.Multiplay
{
    using System;
    using System.Runtime.Serialization;
    using UnityEngine.Scripting;

    [DataContract(Name = "multiplay.allocations.Pagination")]
    [Preserve]
    public class MultiplayAllocationsPagination 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MultiplayAllocationsPagination" /> class.
        /// </summary>
        /// <param name="limit">Number of items returned per page..</param>
        /// <param name="offset">Index in the collection where this page of data starts..</param>
        [Preserve]
        public MultiplayAllocationsPagination(int limit = default(int), int offset = default(int))
        {
    
            this.Limit = limit;
            this.Offset = offset;
        }
        
        /// <summary>
        /// Number of items returned per page.
        /// </summary>
        /// <value>Number of items returned per page.</value>
        [DataMember(Name = "limit", EmitDefaultValue = false)]
        [Preserve]
        public int Limit { get; set; }

        /// <summary>
        /// Index in the collection where this page of data starts.
        /// </summary>
        /// <value>Index in the collection where this page of data starts.</value>
        [DataMember(Name = "offset", EmitDefaultValue = false)]
        [Preserve]
        public int Offset { get; set; }
    
    }
}
