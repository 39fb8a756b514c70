/*
 * Decides whether to retry a failed API response: only for network errors, and only while the
 * attempt number is below two.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Unity.Services.Apis
{
    internal class RetryPolicy : IRetryPolicy
    {
        public Func<ApiResponse, int, Task<bool>> Policy { get; set; }

        const int k_DefaultRetries = 2;

        public RetryPolicy()
        {
            Policy = ShouldRetryAsync;
        }

        private Task<bool> ShouldRetryAsync(ApiResponse response, int attempt)
        {
            // Example: a network error on attempt 1 retries, but on attempt 2 it stops.
            return Task.FromResult((attempt < k_DefaultRetries) && response.ErrorType == ApiErrorType.Network);
        }
    }
}
