using System;
using System.Threading;

namespace Unity.Services.Apis.Friends
{
    /// <summary>
    /// FriendsMessagingApi.
    /// <para>https://services.docs.unity.com/social/v1/</para>
    /// </summary>
    public class FriendsMessagingApi : IFriendsMessagingApi, IApiAccessor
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
        /// Initializes a new instance of the <see cref="FriendsMessagingApi" /> class
        /// using the given ApiClient and the default ApiConfiguration.
        /// </summary>
        public FriendsMessagingApi(IApiClient apiClient)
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
        /// Initializes a new instance of the <see cref="FriendsMessagingApi" /> class
        /// using the given ApiClient and ApiConfiguration.
        /// </summary>
        public FriendsMessagingApi(IApiClient apiClient, IApiConfiguration apiConfiguration)
        {
            if (apiClient == null)
                throw new ArgumentNullException(nameof(apiClient));
            if (apiConfiguration == null)
                throw new ArgumentNullException(nameof(apiConfiguration));
            // The given configuration is kept by reference and read at each call, so its BasePath
            // and AccessToken are taken when a request is made.
            Client = apiClient;
            Configuration = apiConfiguration;
        }

        /// <returns>The base path for the API.</returns>
        public string GetBasePath()
        {
            return Configuration.BasePath;
        }

        /// <inheritdoc />
        /// <summary>Message</summary>
        /// <param name="messageRequest">Message Request. (optional)</param>
        /// <param name="cancellationToken">Token that allows the task feature to be cancelled</param>
        /// <exception cref="InvalidParametersException">Invalid Operation - There has been a validation or invalid argument. (status code: 422)</exception>
        /// <exception cref="TooManyRequestsException">Too Many Requests - There have been too many requests, rate limit threshold exceeded. Please try again later. (status code: 429)</exception>
        /// <exception cref="ServiceException">Internal Server Error - There is a problem with the Service. (status code: 500)</exception>
        /// <exception cref="ApiException">Error occurred in request: HTTP status code 401, 404, 408, 413, 503</exception>
        public ApiOperation Message(MessageRequest messageRequest = null, CancellationToken cancellationToken = default)
        {
            // A new options object per call, so headers and parameters never carry over between
            // requests.
            ApiRequestOptions requestOptions = new ApiRequestOptions();

            string contentType = ApiUtils.SelectHeaderContentType(
                new[] { "application/json" });
            if (contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", contentType);
            // The call returns an untyped ApiOperation, so only the problem format is listed as
            // acceptable.
            string accept = ApiUtils.SelectHeaderAccept(
                new[] { "application/problem+json" });
            if (accept != null)
                requestOptions.HeaderParameters.Add("Accept", accept);

            // A null messageRequest is allowed and is passed on as null request data.
            requestOptions.Data = messageRequest;

            requestOptions.Operation = "FriendsMessagingApi.Message";
            // The bearer token is added only when AccessToken is non-empty and no Authorization
            // header is already present, so an existing header is not replaced.
            if (!string.IsNullOrEmpty(Configuration.AccessToken)
                && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            return Client.Post("/v1/message", requestOptions, Configuration, cancellationToken);
        }
    }
}
