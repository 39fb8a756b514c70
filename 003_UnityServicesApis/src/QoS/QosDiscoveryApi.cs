using System;
using System.Threading;
using System.Collections.Generic;

namespace Unity.Services.Apis.QoS 
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class QosDiscoveryApi : IQosDiscoveryApi, IApiAccessor
    {
        /// <summary>
        /// The API client providing information about the application and (de)serialization settings
        /// </summary>
        public IApiClient Client { get; }
        /// <summary>
        /// The configuration object that can be used to configure different aspects of the API
        /// </summary>
        public IApiConfiguration Configuration { get; }

        /// <summary>
        /// Construct a new API object using the provided client
        /// </summary>
        /// <param name="apiClient"></param>
        public QosDiscoveryApi(IApiClient apiClient) 
        {
            // The client is checked first, so no configuration is built for an instance that could
            // never send a request.
            if (apiClient == null) throw new ArgumentNullException("apiClient");

            Client = apiClient;
            // This constructor always targets the fixed base path below. Use the two-argument
            // constructor to point at another host.
            Configuration = new ApiConfiguration
            {
                BasePath = "https://qos-discovery.services.api.unity.com"
            };
        }

        /// <summary>
        /// Construct a new API object using the provided client and configuration object
        /// </summary>
        /// <param name="apiClient"></param>
        /// <param name="apiConfiguration"></param>
        public QosDiscoveryApi(IApiClient apiClient, IApiConfiguration apiConfiguration) 
        {
            if (apiClient == null) throw new ArgumentNullException("apiClient");
            // Both arguments are checked before either is stored.
            if (apiConfiguration == null) throw new ArgumentNullException("apiConfiguration");

            Client = apiClient;
            Configuration = apiConfiguration;
        }

        /// <summary>
        /// Gets the base path of the API client
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            return Configuration.BasePath;
        }

        /// <inheritdoc/>
        public ApiOperation<QosServersResponseBody> GetServers (List<string> region = null, string service = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var localVarRequestOptions = new ApiRequestOptions();

            string[] _contentTypes = new string[] {
            };
            // The content-type list is empty because this GET sends no body. The header is added
            // only when a value comes back.
            string _contentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // application/problem+json is listed so that error responses in the problem-details
            // format are accepted along with normal JSON.
            string[] _accepts = new string[] {
                "application/json",
                "application/problem+json"
            };

            // to determine the Accept header
            String _accept = ApiUtils.SelectHeaderAccept(_accepts);
            if (_accept != null) localVarRequestOptions.HeaderParameters.Add("Accept", _accept);

            // The "multi" collection format repeats the parameter name once per list item. A null
            // list leaves the region filter out entirely.
            if (region != null) localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "multi", "region", region));
            // Service is a single string, so no collection format is named.
            if (service != null) localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "service", service));

            localVarRequestOptions.Operation = "QosDiscoveryApi.GetServers";
            // authentication (bearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                // The header is added only for a non-empty AccessToken. Without one, the request
                // goes out with no Authorization header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // make the HTTP request
            return this.Client.Get<QosServersResponseBody>("/v1/servers", localVarRequestOptions, this.Configuration, cancellationToken);
        }

        /// <inheritdoc/>
        public ApiOperation<QosServiceServersResponseBody> GetServiceServers (string serviceId, List<string> region = null, List<string> fleet = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'serviceId' is set
            if (serviceId == null)
                return new ApiOperation<QosServiceServersResponseBody>(new ApiResponse<QosServiceServersResponseBody>() { StatusCode = -1, ErrorText = "Missing required parameter 'serviceId' when calling QosDiscoveryApi.GetServiceServers", ErrorType = ApiErrorType.InvalidParameters});
            // A null serviceId returns an already failed operation with StatusCode -1 and
            // ErrorType InvalidParameters instead of throwing. An empty string passes the check.
            var localVarRequestOptions = new ApiRequestOptions();

            string[] _contentTypes = new string[] {
            };
            string _contentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", _contentType);

            string[] _accepts = new string[] {
                "application/json",
                "application/problem+json"
            };

            // to determine the Accept header
            String _accept = ApiUtils.SelectHeaderAccept(_accepts);
            if (_accept != null) localVarRequestOptions.HeaderParameters.Add("Accept", _accept);

            // The serviceId value fills the {serviceId} placeholder in the path template passed to
            // Get below.
            localVarRequestOptions.PathParameters.Add("serviceId", ApiUtils.ParameterToString(Configuration, serviceId)); // path parameter
            if (region != null) localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "multi", "region", region));
            // Fleet uses the same repeated-parameter format as region, and a null list omits it.
            if (fleet != null) localVarRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "multi", "fleet", fleet));

            localVarRequestOptions.Operation = "QosDiscoveryApi.GetServiceServers";
            // authentication (bearerAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !localVarRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                // The cancellation token is passed through unchanged to the client call below.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // make the HTTP request
            return this.Client.Get<QosServiceServersResponseBody>("/v1/services/{serviceId}/servers", localVarRequestOptions, this.Configuration, cancellationToken);
        }
    }
}
