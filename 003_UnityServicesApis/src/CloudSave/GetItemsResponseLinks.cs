using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// GetItemsResponseLinks
    /// </summary>
    [DataContract(Name = "GetItemsResponse_links")]
    [Preserve]
    public class GetItemsResponseLinks
    {
        /// <summary>
        /// Gets or Sets Next
        /// </summary>
        [DataMember(Name = "next", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public string Next { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetItemsResponseLinks" /> class.
        /// </summary>
        /// <param name="next">next.</param>
        [Preserve]
        public GetItemsResponseLinks(string next = null)
        {
            // Next is not checked here. With Newtonsoft, IsRequired on a DataMember means the
            // "next" key must appear in the JSON, but its value may be null.
            Next = next;
        }
    }

}
