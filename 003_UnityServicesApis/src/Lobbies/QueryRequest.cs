using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Lobbies
{
    /// <summary>
    /// The body of a query request, which defines how to sort and filter results, how many results to return, etc.
    /// </summary>
    [DataContract(Name = "QueryRequest")]
    [Preserve]
    public class QueryRequest
    {
        /// <summary>
        /// How many lobbies to return at most (1-100).
        /// </summary>
        /// <value>How many lobbies to return at most (1-100).</value>
        [DataMember(Name = "count", EmitDefaultValue = false)]
        [Preserve]
        public int? Count { get; set; }

        /// <summary>
        /// How many results to skip before returning.
        /// </summary>
        /// <value>How many results to skip before returning.</value>
        [DataMember(Name = "skip", EmitDefaultValue = false)]
        [Preserve]
        public int? Skip { get; set; }

        /// <summary>
        /// Whether a random sample of the matches is returned instead of the first ones.
        /// </summary>
        /// <value>Whether a random sample of the matches is returned instead of the first ones.</value>
        [DataMember(Name = "sampleResults", EmitDefaultValue = false)]
        [Preserve]
        public bool? SampleResults { get; set; }

        /// <summary>
        /// The filters to apply to the query.
        /// </summary>
        /// <value>The filters to apply to the query.</value>
        [DataMember(Name = "filter", EmitDefaultValue = false)]
        [Preserve]
        public List<QueryFilter> Filter { get; set; }

        /// <summary>
        /// The order in which results are returned.
        /// </summary>
        /// <value>The order in which results are returned.</value>
        [DataMember(Name = "order", EmitDefaultValue = false)]
        [Preserve]
        public List<QueryOrder> Order { get; set; }

        /// <summary>
        /// A token from an earlier response, to continue where it stopped.
        /// </summary>
        /// <value>A token from an earlier response, to continue where it stopped.</value>
        [DataMember(Name = "continuationToken", EmitDefaultValue = false)]
        [Preserve]
        public string ContinuationToken { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryRequest" /> class.
        /// </summary>
        /// <param name="count">How many lobbies to return at most (1-100).</param>
        /// <param name="skip">How many results to skip before returning.</param>
        /// <param name="sampleResults">Whether a random sample of the matches is returned instead of the first ones.</param>
        /// <param name="filter">The filters to apply to the query.</param>
        /// <param name="order">The order in which results are returned.</param>
        /// <param name="continuationToken">A token from an earlier response, to continue where it stopped.</param>
        [Preserve]
        public QueryRequest(int? count = default(int?), int? skip = default(int?), bool? sampleResults = default(bool?), List<QueryFilter> filter = default(List<QueryFilter>), List<QueryOrder> order = default(List<QueryOrder>), string continuationToken = default(string))
        {
            this.Count = count;
            this.Skip = skip;
            this.SampleResults = sampleResults;
            this.Filter = filter;
            this.Order = order;
            this.ContinuationToken = continuationToken;
        }
    }
}
