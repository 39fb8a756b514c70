using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Relay
{
    /// <summary>
    /// AllocationData
    /// </summary>
    [DataContract(Name = "AllocationData")]
    [Preserve]
    public partial class AllocationData 
    {
        /// <summary>
        /// Gets or Sets Allocation
        /// </summary>
        /// <value>Gets or Sets Allocation</value>
        [DataMember(Name="allocation", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public Allocation Allocation { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AllocationData" /> class.
        /// </summary>
        /// <param name="allocation">Allocation (required).</param>
        [Preserve]
        public AllocationData(Allocation allocation = default(Allocation))
        {
            // to ensure "allocation" is required (not null)
            if (allocation == null)
            {
                // A response whose allocation is missing or null cannot be turned into this type,
                // because the constructor throws before any property is set.
                throw new ArgumentNullException("allocation is a required property for AllocationData and cannot be null");
            }
            else
            {
                // Only construction is guarded. The setter can still assign null later.
                this.Allocation = allocation;
            }
        }
    }
}
