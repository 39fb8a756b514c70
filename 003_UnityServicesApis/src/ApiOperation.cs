using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Unity.Services.Apis
{
    /// <summary>
    /// A request in flight. Await it to get the response. An operation never throws for a failed
    /// request: the response's ErrorType says what happened.
    /// </summary>
    public class ApiOperation
    {
        readonly Task<ApiResponse> m_Task;

        /// <summary>An operation that is already complete with <paramref name="response"/>.</summary>
        public ApiOperation(ApiResponse response)
        {
            m_Task = Task.FromResult(response);
        }

        /// <summary>An operation that completes when <paramref name="task"/> does.</summary>
        public ApiOperation(Task<ApiResponse> task)
        {
            m_Task = task ?? throw new ArgumentNullException(nameof(task));
        }

        public TaskAwaiter<ApiResponse> GetAwaiter()
        {
            return m_Task.GetAwaiter();
        }
    }
}
