namespace Unity.Services.Apis.Multiplay
{
    using System;
    using System.Runtime.Serialization;
    using UnityEngine.Scripting;

    /// <summary>
    /// Payload to create new allocations within the Multiplay platform.
    /// </summary>
    [DataContract(Name = "multiplay.allocations.AllocateRequest")]
    [Preserve]
    public class MultiplayAllocationsAllocateRequest 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MultiplayAllocationsAllocateRequest" /> class.
        /// </summary>
        /// <param name="allocationId">An optional unique Id.  If not provided this will be generated in the response..</param>
        /// <param name="buildConfigurationId">The version of the build to allocate the sever against. (required).</param>
        /// <param name="payload">An optional arbitrary payload to add to the allocaiton.  This is accessible at the server allocation scope..</param>
        /// <param name="regionId">The region to use. (required).</param>
        /// <param name="restart">When true attempts to shut down the server after no more use.  This is irreversible..</param>
        [Preserve]
        public MultiplayAllocationsAllocateRequest(string allocationId = default(string), long buildConfigurationId = default(long), string payload = default(string), string regionId = default(string), bool restart = default(bool))
        {
            // to ensure "allocationId" is required (not null)
            if (allocationId == null)
            {
                throw new ArgumentNullException("allocationId is a required property for MultiplayAllocationsAllocateRequest and cannot be null");
            }
            this.AllocationId = allocationId;
            this.BuildConfigurationId = buildConfigurationId;
            // to ensure "regionId" is required (not null)
            if (regionId == null)
            {
                throw new ArgumentNullException("regionId is a required property for MultiplayAllocationsAllocateRequest and cannot be null");
            }
            this.RegionId = regionId;
            this.Payload = payload;
            this.Restart = restart;
        }
        
        /// <summary>
        /// An optional unique Id.  If not provided this will be generated in the response.
        /// </summary>
        /// <value>An optional unique Id.  If not provided this will be generated in the response.</value>
        [DataMember(Name = "allocationId", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string AllocationId { get; set; }

        /// <summary>
        /// The version of the build to allocate the sever against.
        /// </summary>
        /// <value>The version of the build to allocate the sever against.</value>
        [DataMember(Name = "buildConfigurationId", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public long BuildConfigurationId { get; set; }

        /// <summary>
        /// An optional arbitrary payload to add to the allocaiton.  This is accessible at the server allocation scope.
        /// </summary>
        /// <value>An optional arbitrary payload to add to the allocaiton.  This is accessible at the server allocation scope.</value>
        [DataMember(Name = "payload", EmitDefaultValue = false)]
        [Preserve]
        public string Payload { get; set; }

        /// <summary>
        /// The region to use.
        /// </summary>
        /// <value>The region to use.</value>
        [DataMember(Name = "regionId", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string RegionId { get; set; }

        /// <summary>
        /// When true attempts to shut down the server after no more use.  This is irreversible.
        /// </summary>
        /// <value>When true attempts to shut down the server after no more use.  This is irreversible.</value>
        [DataMember(Name = "restart", EmitDefaultValue = true)]
        [Preserve]
        public bool Restart { get; set; }
    
    }
}
