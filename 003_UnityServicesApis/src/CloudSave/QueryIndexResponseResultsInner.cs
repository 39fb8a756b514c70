using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.CloudSave
{ 
    /// <summary>
    /// v1_Item
    /// </summary>
    [DataContract(Name = "QueryIndexResponse_results_inner")]
    [Preserve]
    public class QueryIndexResponseResultsInner
    { 
        /// <summary>
        /// Player ID of the player who owns this data
        /// </summary>
        /// <value>Player ID of the player who owns this data</value
        [DataMember(Name = "id", EmitDefaultValue = false)]
        [Preserve]
        public string Id { get; set; }
        /// <summary>
        /// List of data items
        /// </summary>
        /// <value>List of data items</value
        [DataMember(Name = "data", EmitDefaultValue = false)]
        [Preserve]
        public List<Item> Data { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="QueryIndexResponseResultsInner" /> class.
        /// </summary>
        /// <param name="id">Player ID of the player who owns this data.</param>
        /// <param name="data">List of data items.</param>
        [Preserve]
        public QueryIndexResponseResultsInner(string id = default, List<Item> data = default)
        {
            this.Id = id;
            this.Data = data;
        }
    }

}
