using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Unity.Services.Apis
{
    /// <summary>
    /// A request in flight whose body is read as <typeparamref name="T"/>. Awaiting it gives the
    /// typed response; see <see cref="ApiOperation"/>.
    /// </summary>
    public class ApiOperation<T> : ApiOperation
    {
        readonly Task<ApiResponse<T>> m_TypedTask;

        /// <summary>An operation that is already complete with <paramref name="response"/>.</summary>
        public ApiOperation(ApiResponse<T> response) : this(Task.FromResult(response))
        {
        }

        /// <summary>An operation that completes when <paramref name="task"/> does.</summary>
        public ApiOperation(Task<ApiResponse<T>> task) : base(AsUntyped(task))
        {
            m_TypedTask = task;
        }

        public new TaskAwaiter<ApiResponse<T>> GetAwaiter()
        {
            return m_TypedTask.GetAwaiter();
        }

        static Task<ApiResponse> AsUntyped(Task<ApiResponse<T>> task)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));
            return task.ContinueWith<ApiResponse>(t => t.GetAwaiter().GetResult(),
                CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        }
    }
}
