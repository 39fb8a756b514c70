using System;
using System.Threading.Tasks;

namespace Unity.Services.Apis
{
    /// <summary>
    /// Provides a policy to catch HTTP errors and allow ApiClient to retry HTTP request.
    /// </summary>
    public interface IRetryPolicy
    {
        /// <summary>
        /// Takes the response and an int; the task's bool result decides whether the request is
        /// retried.
        /// </summary>
        Func<ApiResponse, int, Task<bool>> Policy { get; set; }
    }
}
