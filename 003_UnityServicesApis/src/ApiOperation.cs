using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Unity.Services.Apis
{
    /// <summary>
    /// A request in flight. Await it (or its AsTask) to get the response; IsDone and Response can
    /// also be polled, for example from a coroutine. An operation never throws for a failed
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

        /// <summary>True once the response is known.</summary>
        public bool IsDone => m_Task.IsCompleted;

        /// <summary>The response; null while the request is still running.</summary>
        public ApiResponse Response => m_Task.IsCompletedSuccessfully ? m_Task.Result : null;

        /// <summary>The operation as a task of its response.</summary>
        public Task<ApiResponse> AsTask()
        {
            return m_Task;
        }

        public TaskAwaiter<ApiResponse> GetAwaiter()
        {
            return m_Task.GetAwaiter();
        }
    }
}
