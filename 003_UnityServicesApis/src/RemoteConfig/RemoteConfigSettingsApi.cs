using System;
using System.Collections.Generic;
using System.Threading;

namespace Unity.Services.Apis.RemoteConfig
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class RemoteConfigSettingsApi : IRemoteConfigSettingsApi, IApiAccessor
    {
        /// <summary>
        /// Gets the currently used API client
        /// </summary>
        /// <value>The API client.</value>
        public IApiClient Client { get; }

        /// <summary>
        /// Gets the current configuration
        /// </summary>
        /// <value>The configuration.</value>
        public IApiConfiguration Configuration { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteConfigSettingsApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="apiClient">An instance of ApiClient</param>
        public RemoteConfigSettingsApi(IApiClient apiClient)
        {
            // A null client fails here at construction instead of at the first request.
            if (apiClient == null) throw new ArgumentNullException("apiClient");

            Client = apiClient;

            // This is the default host. Use the two-argument constructor to target another base
            // path.
            Configuration = new ApiConfiguration { BasePath = "https://config.unity3d.com" };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteConfigSettingsApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="apiClient">An instance of ApiClient</param>
        public RemoteConfigSettingsApi(IApiClient apiClient, IApiConfiguration apiConfiguration)
        {
            if (apiClient == null) throw new ArgumentNullException("apiClient");
            if (apiConfiguration == null) throw new ArgumentNullException("apiConfiguration");

            Client = apiClient;

            Configuration = apiConfiguration;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            return Configuration.BasePath;
        }

        /// <summary>
        /// Query for settings and config assignments corresponding to a requesting user / device identified by the serving environment. Use projectId, environmentId, configType and keys to filter query. See [here](https://docs.unity.com/ugs/en-us/manual/remote-config/manual/CalculatingAssignments) for additional information. 
        /// </summary>
        /// <param name="environmentId"> (optional)</param>
        /// <param name="configType"> (optional)</param>
        /// <param name="key"> (optional)</param>
        /// <param name="type"> (optional)</param>
        public ApiOperation<SettingsDeliveryResponse> AssignSettingsGet(string projectId, string environmentId = null, string configType = null, List<string> key = null, List<string> type = null, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
                return new ApiOperation<SettingsDeliveryResponse>(new ApiResponse<SettingsDeliveryResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling RemoteConfigSettingsApi.AssignSettingsGet",
                    ErrorType = ApiErrorType.InvalidParameters
                });

            // Reached only with a non-null projectId. A null projectId returns an already failed
            // operation with status -1 and InvalidParameters instead of throwing.
            var localVarRequestOptions = new ApiRequestOptions();

            // The list is empty because the GET has no body. Content-Type is added below only when
            // the selection is non-null.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                "*/*"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // projectId is always sent. Each optional filter below is added only when it is
            // non-null, so a non-null empty list still goes through ParameterToMultiMap.
            localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(this.Configuration, "", "projectId", projectId));
            if (environmentId != null) localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(this.Configuration, "", "environmentId", environmentId)); // query parameter
            if (configType != null) localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(this.Configuration, "", "configType", configType)); // query parameter
            // The "multi" format repeats the parameter once per element, as key=a&key=b, instead
            // of joining the values into one.
            if (key != null) localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(this.Configuration, "multi", "key", key)); // query parameter
            if (type != null) localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(this.Configuration, "multi", "type", type)); // query parameter

            localVarRequestOptions.Operation = "RemoteConfigSettingsApi.AssignSettingsGet";

            // authentication (unityServices_oauth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken)
                && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                // The bearer token is sent only when Configuration holds a non-empty AccessToken
                // and Authorization is not already present.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // make the HTTP request
            return this.Client.Get<SettingsDeliveryResponse>("/api/v1/settings", localVarRequestOptions, this.Configuration, cancellationToken);
        }

        /// <summary>
        /// Query for settings and config assignments corresponding to a requesting user / device identified by the serving environment. Use projectId, environmentId, configType and keys to filter query. See [here](https://docs.unity.com/ugs/en-us/manual/remote-config/manual/CalculatingAssignments) for additional information. 
        /// </summary>
        /// <param name="settingsRequest">May provide metadata for calculating assignments, and/or keys to filter results.</param>
        public ApiOperation<SettingsDeliveryResponse> AssignSettings(SettingsDeliveryRequest settingsRequest, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'settingsRequest' is set
            if (settingsRequest == null)
                return new ApiOperation<SettingsDeliveryResponse>(new ApiResponse<SettingsDeliveryResponse>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'settingsRequest' when calling RemoteConfigSettingsApi.AssignSettings",
                    ErrorType = ApiErrorType.InvalidParameters
                });

            // Reached only with a non-null settingsRequest. A null request returns an already
            // failed operation with status -1 and InvalidParameters.
            var localVarRequestOptions = new ApiRequestOptions();

            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The request object is handed to the client as the POST body, declared above as
            // application/json.
            localVarRequestOptions.Data = settingsRequest;

            localVarRequestOptions.Operation = "RemoteConfigSettingsApi.AssignSettings";

            // make the HTTP request
            return this.Client.Post<SettingsDeliveryResponse>("/api/v1/settings", localVarRequestOptions, this.Configuration, cancellationToken);
        }
    }
}
