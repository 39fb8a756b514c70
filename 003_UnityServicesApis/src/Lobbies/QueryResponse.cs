using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Lobbies
{
    /// <summary>
    /// A list of lobbies that matched the query.
    /// </summary>
    [DataContract(Name = "QueryResponse")]
    [Preserve]
    public class QueryResponse
    {
        /// <summary>
        /// The lobbies that matched, in order.
        /// </summary>
        /// <value>The lobbies that matched, in order.</value>
        [DataMember(Name = "results", EmitDefaultValue = true)]
        [Preserve]
        public List<Lobby> Results { get; set; }

        /// <summary>
        /// A token to pass with the next query to get the following results.
        /// </summary>
        /// <value>A token to pass with the next query to get the following results.</value>
        [DataMember(Name = "continuationToken", EmitDefaultValue = false)]
        [Preserve]
        public string ContinuationToken { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryResponse" /> class.
        /// </summary>
        /// <param name="results">The lobbies that matched, in order.</param>
        /// <param name="continuationToken">A token to pass with the next query to get the following results.</param>
        [Preserve]
        public QueryResponse(List<Lobby> results = default(List<Lobby>), string continuationToken = default(string))
        {
            this.Results = results;
            this.ContinuationToken = continuationToken;
        }
    }
}
