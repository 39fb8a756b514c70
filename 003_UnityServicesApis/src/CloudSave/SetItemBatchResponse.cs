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
    /// Set Item Batch Response
    /// </summary>
    [DataContract(Name = "SetItemBatchResponse")]
    [Preserve]
    public class SetItemBatchResponse
    { 
        /// <summary>
        /// Gets or Sets Results
        /// </summary>
        [DataMember(Name = "results", EmitDefaultValue = false)]
        [Preserve]
        public List<SetItemBatchResponseResultsInner> Results { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SetItemBatchResponse" /> class.
        /// </summary>
        /// <param name="results">results.</param>
        [Preserve]
        public SetItemBatchResponse(List<SetItemBatchResponseResultsInner> results = default)
        {
            this.Results = results;
        }
    }

}
