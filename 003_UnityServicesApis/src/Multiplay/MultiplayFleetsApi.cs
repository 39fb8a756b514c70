using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading;
using Unity.Services.Apis.Multiplay;
namespace Unity.Services.Apis.Multiplay
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class MultiplayFleetsApi : IMultiplayFleetsApi, IApiAccessor
    {
        /// <summary>
        /// Gets the API client.
        /// </summary>
        /// <value>The API client</value>
        public IApiClient Client { get; }
        /// <summary>
        /// Gets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public IApiConfiguration Configuration { get; }
        /// <summary>
        /// Initializes a new instance of the <see cref="MultiplayFleetsApi"/> class
        /// using the default base path
        /// </summary>
        /// <param name="apiClient">An instance of ApiClient</param>
        public MultiplayFleetsApi(IApiClient apiClient)
        {
            if (apiClient == null) throw new ArgumentNullException("apiClient");
            this.Client = apiClient;
            this.Configuration = new ApiConfiguration { BasePath = "https://multiplay.services.api.unity.com" };
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="MultiplayFleetsApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="apiClient">An instance of ApiClient</param>
        /// <param name="apiConfiguration">An instance of the Configuration</param>
        public MultiplayFleetsApi(IApiClient apiClient, IApiConfiguration apiConfiguration)
        {
            if (apiClient == null) throw new ArgumentNullException("apiClient");
            if (apiConfiguration == null) throw new ArgumentNullException("apiConfiguration");
            this.Client = apiClient;
            this.Configuration = apiConfiguration;
        }
        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            return this.Configuration.BasePath;
        }
        /// <summary>
        /// List the QoS regions configured for a given fleet
        /// </summary>
        /// <exception cref="Unity.Services.Apis.Multiplay.IApiException">Thrown when fails to make API call</exception>
        /// <param name="fleetId"> The ID of the fleet </param>
        /// <returns>List&lt;FleetRegion&gt;</returns>
        public ApiOperation<List<FleetRegion>> ListFleetQoSRegions(string fleetId, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'fleetId' is set
            if (fleetId == null)
            {
                return new ApiOperation<List<FleetRegion>>(new ApiResponse<List<FleetRegion>>
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'fleetId' when calling MultiplayFleetsApi.ListFleetQoSRegions",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            }
            var request = new ApiRequestOptions();
            var consumeContentTypes = new String[] { };
            var produceContentTypes = new String[] { "application/json", "application/problem+json" };
            var contentType = ApiUtils.SelectHeaderContentType(consumeContentTypes);
            if (contentType != null)
                request.HeaderParameters.Add("Content-Type", contentType);
            var accept = ApiUtils.SelectHeaderAccept(produceContentTypes);
            if (accept != null)
                request.HeaderParameters.Add("Accept", accept);
            request.PathParameters.Add("fleetId", ApiUtils.ParameterToString(Configuration, fleetId));
            request.Operation = "MultiplayFleetsApi.ListFleetQoSRegions";
            return Client.Get<List<FleetRegion>>("/v1/fleets/fleets/{fleetId}/qos-regions", request, this.Configuration, cancellationToken);
        }
    }
}
