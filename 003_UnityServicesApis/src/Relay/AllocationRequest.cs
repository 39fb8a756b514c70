using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Relay
{
    /// <summary>
    /// AllocationRequest
    /// </summary>
    [DataContract(Name = "AllocationRequest")]
    [Preserve]
    public partial class AllocationRequest 
    {
        /// <summary>
        /// Maximum number of connections to the created allocation.
        /// </summary>
        /// <value>Maximum number of connections to the created allocation.</value>
        [DataMember(Name="maxConnections", IsRequired=true, EmitDefaultValue=true)]
        [Preserve]
        public int MaxConnections { get; set; }

        /// <summary>
        /// A region override for this server. If not provided, the region used will be the one closest to the origin of the request.
        /// </summary>
        /// <value>A region override for this server. If not provided, the region used will be the one closest to the origin of the request.</value>
        [DataMember(Name="region", EmitDefaultValue=false)]
        [Preserve]
        public string Region { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AllocationRequest" /> class.
        /// </summary>
        /// <param name="maxConnections">Maximum number of connections to the created allocation. (required).</param>
        /// <param name="region">A region override for this server. If not provided, the region used will be the one closest to the origin of the request..</param>
        [Preserve]
        public AllocationRequest(int maxConnections = default(int), string region = default(string))
        {
            // MaxConnections has EmitDefaultValue=true, so the default 0 is sent as 0. No range
            // check is made here.
            this.MaxConnections = maxConnections;
            // A null Region is omitted from the body, which per the member's documentation lets
            // the service choose the region closest to the request.
            this.Region = region;
        }
    }
}
