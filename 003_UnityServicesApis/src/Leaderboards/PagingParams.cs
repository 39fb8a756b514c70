using System.Runtime.Serialization;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Leaderboards
{
    /// <summary>
    /// Offset, limit and total for a paged query. Because EmitDefaultValue is false, a value of 0
    /// is not written, so a page at offset 0 serializes with no offset field.
    /// </summary>
    [DataContract(Name = "PagingParams")]
    [Preserve]
    public class PagingParams
    {
        /// <summary>
        /// The paging offset for the current page
        /// </summary>
        [DataMember(Name = "offset", EmitDefaultValue = false)]
        [Preserve]
        public int Offset { get; set; }
        /// <summary>
        /// The paging limit for the current page
        /// </summary>
        [DataMember(Name = "limit", EmitDefaultValue = false)]
        [Preserve]
        public int Limit { get; set; }
        /// <summary>
        /// The total number of results matching the query
        /// </summary>
        [DataMember(Name = "total", EmitDefaultValue = false)]
        [Preserve]
        public int Total { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PagingParams" /> class.
        /// </summary>
        /// <param name="offset">The paging offset for the current page.</param>
        /// <param name="limit">The paging limit for the current page.</param>
        /// <param name="total">The total number of results matching the query.</param>
        [Preserve]
        public PagingParams(int offset = 0, int limit = 0, int total = 0)
        {
            // All three default to 0. There is no range check, so negative values are kept as
            // given.
            this.Offset = offset;
            this.Limit = limit;
            this.Total = total;
        }
    }
}
