using System.Threading;

namespace Unity.Services.Apis.Analytics
{
    /// <summary>
    /// Only the listed optional arguments default to null. SubmitEvent still needs projectId and
    /// environmentName, and reports a missing one as a failed operation.
    /// </summary>
    public interface IAnalyticsApi : IApiAccessor
    {
        /// <summary>
        /// Endpoint to send events to Unity Analytics.
        /// </summary>
        ApiOperation SubmitEvent (string projectId, string environmentName, string PIPL_CONSENT = null, string PIPL_EXPORT = null, SubmitEventRequest submitEventRequest = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Endpoint to generate a UUID via Unity Analytics.
        /// </summary>
        ApiOperation<UuidResponse> GenerateUuid (CancellationToken cancellationToken = default(CancellationToken));
    }
}
