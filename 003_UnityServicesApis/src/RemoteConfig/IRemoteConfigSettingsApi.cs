/*
 * Declares two ways to fetch assigned Remote Config settings, both yielding a
 * SettingsDeliveryResponse. One takes a projectId with optional filters, the other a
 * SettingsDeliveryRequest.
 */
using System.Collections.Generic;
using System.Threading;
using Unity.Services.Apis;
using Unity.Services.Apis.RemoteConfig;

namespace Unity.Services.Apis.RemoteConfig
{
    public interface IRemoteConfigSettingsApi : IApiAccessor
    {
        ApiOperation<SettingsDeliveryResponse> AssignSettingsGet(string projectId, string environmentId = null, string configType = null, List<string> key = null, List<string> type = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Only the request model is passed, so projectId and filters are not separate arguments
        /// here.
        /// </summary>
        ApiOperation<SettingsDeliveryResponse> AssignSettings(SettingsDeliveryRequest settingsRequest, CancellationToken cancellationToken = default(CancellationToken));
    }
}
