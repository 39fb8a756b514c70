using System;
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
    /// Query Index Response
    /// </summary>
    [DataContract(Name = "QueryIndexResponse")]
    [Preserve]
    public class QueryIndexResponse
    { 
        /// <summary>
        /// Results
        /// </summary>
        /// <value>Results</value
        [DataMember(Name = "results", EmitDefaultValue = false)]
        [Preserve]
        public List<QueryIndexResponseResultsInner> Results { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="QueryIndexResponse" /> class.
        /// </summary>
        /// <param name="results">Results.</param>
        [Preserve]
        public QueryIndexResponse(List<QueryIndexResponseResultsInner> results = default)
        {
            this.Results = results;
        }
    }

}
