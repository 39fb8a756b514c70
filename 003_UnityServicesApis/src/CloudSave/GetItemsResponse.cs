using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// GetItemsResponse
    /// </summary>
    [DataContract(Name = "GetItemsResponse")]
    [Preserve]
    public class GetItemsResponse
    {
        /// <summary>
        /// Gets or Sets Results
        /// </summary>
        [DataMember(Name = "results", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public List<Item> Results { get; set; }

        /// <summary>
        /// Gets or Sets Links
        /// </summary>
        [DataMember(Name = "links", IsRequired = true, EmitDefaultValue = true)]
        [Preserve]
        public GetItemsResponseLinks Links { get; set; }



        /// <summary>
        /// Initializes a new instance of the <see cref="GetItemsResponse" /> class.
        /// </summary>
        /// <param name="results">results.</param>
        /// <param name="links">links.</param>
        [Preserve]
        public GetItemsResponse(List<Item> results = null, GetItemsResponseLinks links = null)
        {
            // to ensure "results" is required (not null)
            if (results == null)
            {
                // The message string is passed as the parameter name, so it appears in the
                // exception's ParamName.
                throw new ArgumentNullException("results is a required property for GetItemsResponse and cannot be null");
            }
            // An empty results list is accepted. Only null is rejected.
            Results = results;
            // to ensure "links" is required (not null)
            if (links == null)
            {
                throw new ArgumentNullException("links is a required property for GetItemsResponse and cannot be null");
            }
            // Links must be present, but its Next can still be null, since GetItemsResponseLinks
            // does not check it.
            Links = links;
        }
    }

}
