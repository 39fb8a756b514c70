/*
 * Builds HTTP requests for two analytics endpoints and hands each one to the injected IApiClient,
 * which performs the call and returns an ApiOperation. Each method fills a fresh ApiRequestOptions
 * with headers, path parameters and an optional body, names the operation, then passes the options
 * with the shared Configuration and a relative route to Client.Post or Client.Get<T>. A missing
 * required path value does not throw. It comes back as an ApiOperation whose response has
 * ErrorType InvalidParameters and StatusCode -1, so callers must inspect the result rather than
 * catch. The constructors throw only on null arguments.
 */
using Unity.Services.Apis;
using System;
using System.Threading;

using Newtonsoft.Json;
using System.Reflection;
using UnityEngine;
using UnityEngine.Scripting;

namespace Unity.Services.Apis.Analytics {
    public class AnalyticsApi : IAnalyticsApi {

        public IApiClient Client { get; }
        public IApiConfiguration Configuration { get; }
        /// <summary>
        /// The one-argument form builds its own ApiConfiguration with BasePath set to the collect
        /// host. The two-argument form keeps the caller's configuration object as given.
        /// </summary>
        public AnalyticsApi(IApiClient apiClient) {
            if (apiClient == null)
                throw new ArgumentNullException("apiClient");

            Client = apiClient;

            Configuration = new ApiConfiguration
            {
                BasePath = "https://collect.analytics.unity3d.com"
            };
        }

        public AnalyticsApi(IApiClient apiClient, IApiConfiguration apiConfiguration) {
            if (apiClient == null)
                throw new ArgumentNullException("apiClient");

            if (apiConfiguration == null)
                throw new ArgumentNullException("apiConfiguration");

            Client = apiClient;
            Configuration = apiConfiguration;
        }

        /// <summary>
        /// Reads BasePath from Configuration on every call instead of caching it, so it reports
        /// whatever that object holds at call time.
        /// </summary>
        public string GetBasePath() {
            return Configuration.BasePath;
        }

        /// <summary>
        /// Endpoint to send events to Unity Analytics.
        /// </summary>
        public ApiOperation 
        SubmitEvent (string projectId, string environmentName, string PIPL_CONSENT = null, string PIPL_EXPORT = null, SubmitEventRequest submitEventRequest = null, CancellationToken cancellationToken = default)
        {

            // verify the required parameter 'projectId' is set
            if (projectId == null)
                return new ApiOperation(new ApiResponse()
                {
                    ErrorText = $"Missing required parameter 'projectId' when calling {nameof(AnalyticsApi)}.{nameof(SubmitEvent)}",
                    ErrorType = ApiErrorType.InvalidParameters,
                    StatusCode = -1
                });

            // verify the required parameter 'environmentName' is set
            if (environmentName == null)
                return new ApiOperation(new ApiResponse()
                {
                    ErrorText = $"Missing required parameter 'environmentName' when calling {nameof(AnalyticsApi)}.{nameof(SubmitEvent)}",
                    ErrorType = ApiErrorType.InvalidParameters,
                    StatusCode = -1
                });

            // Each call gets its own options object, so headers and parameters from one request
            // never leak into another.
            ApiRequestOptions requestOptions = new ApiRequestOptions();

            string[] contentTypes = new string[] {
                "application/json"
            };
      
            // No Accept types are listed for this endpoint, so the Accept header is added only if
            // SelectHeaderAccept returns non-null for an empty array.
            string[] accepts = new string[] {
            };

            string contentType = ApiUtils.SelectHeaderContentType(contentTypes);
            if (contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", contentType);

            string accept =  ApiUtils.SelectHeaderAccept(accepts);
            if (accept != null)
                requestOptions.HeaderParameters.Add("Accept", accept);


            // These keys match the {projectId} and {environmentName} placeholders in the route
            // string passed to Post below.
            requestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId));
            requestOptions.PathParameters.Add("environmentName", ApiUtils.ParameterToString(Configuration, environmentName));
            // Both PIPL headers are added only when their arguments are non-null. An empty string
            // still sends the header with an empty value.
            if (PIPL_CONSENT != null)
                requestOptions.HeaderParameters.Add("PIPL_CONSENT", ApiUtils.ParameterToString(Configuration, PIPL_CONSENT));
            if (PIPL_EXPORT != null)
                requestOptions.HeaderParameters.Add("PIPL_EXPORT", ApiUtils.ParameterToString(Configuration, PIPL_EXPORT));

            // The body may be null because submitEventRequest defaults to null. When present, its
            // JSON converter writes whichever single event or event list it wraps.
            requestOptions.Data = submitEventRequest;

            requestOptions.Operation = "AnalyticsApi.SubmitEvent";

            // make the HTTP request
            var response = Client.Post("/api/analytics/collect/v1/projects/{projectId}/environments/{environmentName}", requestOptions, Configuration, cancellationToken);

            return response;
        }

        /// <summary>
        /// Endpoint to generate a UUID via Unity Analytics.
        /// </summary>
        public ApiOperation<UuidResponse> 
        GenerateUuid (CancellationToken cancellationToken = default)
        {


            ApiRequestOptions requestOptions = new ApiRequestOptions();

            // GenerateUuid sends no body, so it declares no content type. It only asks for JSON
            // back, which Client.Get<UuidResponse> turns into the typed result.
            string[] contentTypes = new string[] {
            };

            string[] accepts = new string[] {
                "application/json"
            };

            string contentType = ApiUtils.SelectHeaderContentType(contentTypes);
            if (contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", contentType);

            string accept =  ApiUtils.SelectHeaderAccept(accepts);
            if (accept != null)
                requestOptions.HeaderParameters.Add("Accept", accept);



            requestOptions.Operation = "AnalyticsApi.GenerateUuid";

            // make the HTTP request
            var response = Client.Get<UuidResponse>("/api/analytics/collect/v1/uuid", requestOptions, Configuration, cancellationToken);

            return response;
        }

    }
}
