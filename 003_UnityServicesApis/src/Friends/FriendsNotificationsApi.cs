using System;
using System.Threading;

namespace Unity.Services.Apis.Friends
{
    /// <summary>
    /// FriendsNotificationsApi.
    /// <para>https://services.docs.unity.com/social/v1/</para>
    /// </summary>
    public class FriendsNotificationsApi : IFriendsNotificationsApi, IApiAccessor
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
        /// Initializes a new instance of the <see cref="FriendsNotificationsApi" /> class
        /// using the given ApiClient and the default ApiConfiguration.
        /// </summary>
        public FriendsNotificationsApi(IApiClient apiClient)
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
        /// Initializes a new instance of the <see cref="FriendsNotificationsApi" /> class
        /// using the given ApiClient and ApiConfiguration.
        /// </summary>
        public FriendsNotificationsApi(IApiClient apiClient, IApiConfiguration apiConfiguration)
        {
            if (apiClient == null)
                throw new ArgumentNullException(nameof(apiClient));
            if (apiConfiguration == null)
                throw new ArgumentNullException(nameof(apiConfiguration));
            // The given configuration is kept by reference and read at each call.
            Client = apiClient;
            Configuration = apiConfiguration;
        }

        /// <returns>The base path for the API.</returns>
        public string GetBasePath()
        {
            return Configuration.BasePath;
        }

        /// <inheritdoc />
        /// <summary>Get Notifications Authentication</summary>
        /// <exception cref="InvalidParametersException">Invalid Operation - There has been a validation or invalid argument. (status code: 422)</exception>
        /// <exception cref="UnauthorizedException">Unauthorized - Access token not provided/has expired. (status code: 401)</exception>
        /// <exception cref="TooManyRequestsException">Too Many Requests - There have been too many requests, rate limit threshold exceeded. Please try again later. (status code: 429)</exception>
        /// <exception cref="ServiceException">Internal Server Error - There is a problem with the Service. (status code: 500)</exception>
        /// <exception cref="ApiException">Error occurred in request: HTTP status code 408, 413, 423, 503</exception>
        /// <returns>An operation representing the async API call, containing the NotificationAuth result.</returns>
        public ApiOperation<NotificationAuth> GetNotificationsAuth(CancellationToken cancellationToken = default)
        {
            // A new options object per call, so nothing carries over between requests.
            ApiRequestOptions requestOptions = new ApiRequestOptions();

            // This GET sends no body, so the content-type list is empty. When no content type is
            // selected (null), the Content-Type header is left out.
            string contentType = ApiUtils.SelectHeaderContentType(
                new string[] { });
            if (contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", contentType);
            // JSON is listed for the NotificationAuth result and problem+json for error bodies.
            string accept = ApiUtils.SelectHeaderAccept(
                new[] { "application/json", "application/problem+json" });
            if (accept != null)
                requestOptions.HeaderParameters.Add("Accept", accept);

            requestOptions.Operation = "FriendsNotificationsApi.GetNotificationsAuth";
            // The token is added only when AccessToken is non-empty and no Authorization header is
            // present, so a header set earlier wins.
            if (!string.IsNullOrEmpty(Configuration.AccessToken)
                && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // The response is read as NotificationAuth. The error statuses are those listed in the
            // exceptions above.
            return Client.Get<NotificationAuth>("/v1/notifications/auth", requestOptions, Configuration, cancellationToken);
        }
    }
}
