using System;
using System.Threading;

namespace Unity.Services.Apis.Friends
{
    /// <summary>
    /// FriendsPresenceApi.
    /// <para>https://services.docs.unity.com/social/v1/</para>
    /// </summary>
    public class FriendsPresenceApi : IFriendsPresenceApi, IApiAccessor
    {
        /// <summary>
        /// Gets the client for accessing the underlying API.
        /// </summary>
        /// <value>An instance of the ApiClient</value>
        public IApiClient Client { get; private set; }

        /// <summary>
        /// Gets the configuration object.
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public IApiConfiguration Configuration { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FriendsPresenceApi" /> class
        /// using the given ApiClient and the default ApiConfiguration.
        /// </summary>
        public FriendsPresenceApi(IApiClient apiClient)
        {
            // Both constructors require a client. This one builds a new configuration that sets
            // only the social service base path.
            if (apiClient == null)
                throw new ArgumentNullException(nameof(apiClient));
            Client = apiClient;
            Configuration = new ApiConfiguration
            {
                BasePath = "https://social.services.api.unity.com",
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FriendsPresenceApi" /> class
        /// using the given ApiClient and ApiConfiguration.
        /// </summary>
        public FriendsPresenceApi(IApiClient apiClient, IApiConfiguration apiConfiguration)
        {
            if (apiClient == null)
                throw new ArgumentNullException(nameof(apiClient));
            if (apiConfiguration == null)
                throw new ArgumentNullException(nameof(apiConfiguration));
            // The given configuration is kept by reference and read at each call, so BasePath and
            // AccessToken are taken per request.
            Client = apiClient;
            Configuration = apiConfiguration;
        }

        /// <returns>The base path for the API.</returns>
        public string GetBasePath()
        {
            return Configuration.BasePath;
        }

        /// <inheritdoc />
        /// <summary>Set Presence Status</summary>
        /// <param name="presenceRequest">Presence Status. (optional)</param>
        /// <param name="cancellationToken">Token that allows the task feature to be cancelled</param>
        /// <exception cref="InvalidParametersException">Invalid Operation - There has been a validation or invalid argument. (status code: 422)</exception>
        /// <exception cref="UnauthorizedException">Unauthorized - Access token not provided/has expired. (status code: 401)</exception>
        /// <exception cref="TooManyRequestsException">Too Many Requests - There have been too many requests, rate limit threshold exceeded. Please try again later. (status code: 429)</exception>
        /// <exception cref="ServiceException">Internal Server Error - There is a problem with the Service. (status code: 500)</exception>
        /// <exception cref="ApiException">Error occurred in request: HTTP status code 404, 408, 413, 503</exception>
        /// <returns>An operation representing the async API call, containing the UserPresence result.</returns>
        public ApiOperation<UserPresence> SetPresence(PresenceRequest presenceRequest = null, CancellationToken cancellationToken = default)
        {
            // A new options object per call, so headers and parameters never carry over.
            ApiRequestOptions requestOptions = new ApiRequestOptions();

            string contentType = ApiUtils.SelectHeaderContentType(
                new[] { "application/json" });
            if (contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", contentType);
            // JSON is listed for the UserPresence result and problem+json for error bodies.
            string accept = ApiUtils.SelectHeaderAccept(
                new[] { "application/json", "application/problem+json" });
            if (accept != null)
                requestOptions.HeaderParameters.Add("Accept", accept);

            // A null presenceRequest is allowed and is passed on as null request data.
            requestOptions.Data = presenceRequest;

            requestOptions.Operation = "FriendsPresenceApi.SetPresence";
            // The bearer token is added only when AccessToken is non-empty and no Authorization
            // header is present.
            if (!string.IsNullOrEmpty(Configuration.AccessToken)
                && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // Posts the status and returns the UserPresence that comes back.
            return Client.Post<UserPresence>("/v1/presence", requestOptions, Configuration, cancellationToken);
        }

        /// <inheritdoc />
        /// <summary>Get User Presence</summary>
        /// <param name="userId">The id of the user whose presence status we are trying to retrieve</param>
        /// <param name="cancellationToken">Token that allows the task feature to be cancelled</param>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <returns>An operation representing the async API call, containing the UserPresence result.</returns>
        public ApiOperation<UserPresence> GetPresence(string userId, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'userId' is set
            if (userId == null)
                return new ApiOperation<UserPresence>(new ApiResponse<UserPresence> { 
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'userId' when calling FriendsPresenceApi.GetPresence",
                    ErrorType = ApiErrorType.InvalidParameters,
                });

            // A null userId returns a failed operation at once, with StatusCode -1 and
            // InvalidParameters, so no request is sent and nothing is thrown. An empty string is
            // not caught and goes on into the path.
            ApiRequestOptions requestOptions = new ApiRequestOptions();

            // This GET has no body, so no Content-Type header is added when none is selected.
            string contentType = ApiUtils.SelectHeaderContentType(
                new string[] { });
            if (contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", contentType);
            string accept = ApiUtils.SelectHeaderAccept(
                new[] { "application/json", "application/problem+json" });
            if (accept != null)
                requestOptions.HeaderParameters.Add("Accept", accept);

            // The key "userId" names the {userId} placeholder in the path passed to Get, so the
            // two must stay spelled alike.
            requestOptions.PathParameters.Add("userId", ApiUtils.ParameterToString(Configuration, userId));

            requestOptions.Operation = "FriendsPresenceApi.GetPresence";
            // The token is added only when AccessToken is non-empty and no Authorization header is
            // already present.
            if (!string.IsNullOrEmpty(Configuration.AccessToken)
                && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            return Client.Get<UserPresence>("/v1/presence/{userId}", requestOptions, Configuration, cancellationToken);
        }
    }
}
