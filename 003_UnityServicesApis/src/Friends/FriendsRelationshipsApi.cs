using System;
using System.Collections.Generic;
using System.Threading;

namespace Unity.Services.Apis.Friends
{
    /// <summary>
    /// FriendsRelationshipsApi.
    /// <para>https://services.docs.unity.com/social/v1/</para>
    /// </summary>
    public class FriendsRelationshipsApi : IFriendsRelationshipsApi, IApiAccessor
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
        /// Initializes a new instance of the <see cref="FriendsRelationshipsApi" /> class
        /// using the given ApiClient and the default ApiConfiguration.
        /// </summary>
        public FriendsRelationshipsApi(IApiClient apiClient)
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
        /// Initializes a new instance of the <see cref="FriendsRelationshipsApi" /> class
        /// using the given ApiClient and ApiConfiguration.
        /// </summary>
        public FriendsRelationshipsApi(IApiClient apiClient, IApiConfiguration apiConfiguration)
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
        /// <summary>Get Relationships</summary>
        /// <param name="limit">Limit number of results (optional)</param>
        /// <param name="offset">Number of results to skip (optional)</param>
        /// <param name="withPresence">Whether to include presence information (optional)</param>
        /// <param name="withProfile">Whether to include profile information (optional)</param>
        /// <param name="type">Only include relationships that match a type (comma separated list)  (optional)</param>
        /// <param name="cancellationToken">Token that allows the task feature to be cancelled</param>
        /// <exception cref="InvalidParametersException">Invalid Operation - There has been a validation or invalid argument. (status code: 422)</exception>
        /// <exception cref="UnauthorizedException">Unauthorized - Access token not provided/has expired. (status code: 401)</exception>
        /// <exception cref="TooManyRequestsException">Too Many Requests - There have been too many requests, rate limit threshold exceeded. Please try again later. (status code: 429)</exception>
        /// <exception cref="ServiceException">Internal Server Error - There is a problem with the Service. (status code: 500)</exception>
        /// <exception cref="ApiException">Error occurred in request: HTTP status code 408, 413, 503</exception>
        /// <returns>An operation representing the async API call, containing the List&lt;Relationship&gt; result.</returns>
        public ApiOperation<List<Relationship>> GetRelationships(int? limit = default(int?), int? offset = default(int?), bool? withPresence = default(bool?), bool? withProfile = default(bool?), List<RelationshipType> type = default(List<RelationshipType>), CancellationToken cancellationToken = default)
        {
            // Every parameter is optional, so with none set the request carries no query
            // parameters.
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

            // Each optional query parameter is added only when it has a value, so null leaves it
            // out entirely rather than sending an empty value.
            if (limit != null)
            {
                requestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "limit", limit));
            }
            if (offset != null)
            {
                requestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "offset", offset));
            }
            // A false withPresence or withProfile is not null, so it is sent as an explicit false.
            if (withPresence != null)
            {
                requestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "withPresence", withPresence));
            }
            if (withProfile != null)
            {
                requestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "withProfile", withProfile));
            }
            if (type != null)
            {
                // Type uses the "csv" collection format, so two types become a single type
                // parameter with both values joined by a comma. An empty list is not null and is
                // still passed on.
                requestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "csv", "type", type));
            }

            requestOptions.Operation = "FriendsRelationshipsApi.GetRelationships";
            // The token is added only when AccessToken is non-empty and no Authorization header is
            // already present.
            if (!string.IsNullOrEmpty(Configuration.AccessToken)
                && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // The response is read as a list of Relationship.
            return Client.Get<List<Relationship>>("/v1/relationships", requestOptions, Configuration, cancellationToken);
        }

        /// <inheritdoc />
        /// <summary>Add Relationship</summary>
        /// <param name="withPresence">Whether to include presence information (optional)</param>
        /// <param name="withProfile">Whether to include profile information (optional)</param>
        /// <param name="addRelationshipRequest">Relationship Request. (optional)</param>
        /// <param name="cancellationToken">Token that allows the task feature to be cancelled</param>
        /// <exception cref="InvalidParametersException">Invalid Operation - There has been a validation or invalid argument. (status code: 422)</exception>
        /// <exception cref="UnauthorizedException">Unauthorized - Access token not provided/has expired. (status code: 401)</exception>
        /// <exception cref="TooManyRequestsException">Too Many Requests - There have been too many requests, rate limit threshold exceeded. Please try again later. (status code: 429)</exception>
        /// <exception cref="ServiceException">Internal Server Error - There is a problem with the Service. (status code: 500)</exception>
        /// <exception cref="ApiException">Error occurred in request: HTTP status code 404, 408, 413, 503</exception>
        /// <returns>An operation representing the async API call, containing the Relationship result.</returns>
        public ApiOperation<Relationship> CreateRelationship(bool? withPresence = default(bool?), bool? withProfile = default(bool?), AddRelationshipRequest addRelationshipRequest = null, CancellationToken cancellationToken = default)
        {
            // Combines optional query flags with a JSON body in one POST.
            ApiRequestOptions requestOptions = new ApiRequestOptions();

            string contentType = ApiUtils.SelectHeaderContentType(
                new[] { "application/json" });
            if (contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", contentType);
            string accept = ApiUtils.SelectHeaderAccept(
                new[] { "application/json", "application/problem+json" });
            if (accept != null)
                requestOptions.HeaderParameters.Add("Accept", accept);

            // Same rule as GetRelationships: null flags are left out, and false is sent.
            if (withPresence != null)
            {
                requestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "withPresence", withPresence));
            }
            if (withProfile != null)
            {
                requestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "withProfile", withProfile));
            }

            // A null addRelationshipRequest is allowed and is passed on as null data.
            // AddRelationshipRequest itself rejects a null members list.
            requestOptions.Data = addRelationshipRequest;

            requestOptions.Operation = "FriendsRelationshipsApi.CreateRelationship";
            // The token is added only when AccessToken is non-empty and no Authorization header is
            // already present.
            if (!string.IsNullOrEmpty(Configuration.AccessToken)
                && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // Returns the Relationship that the service creates.
            return Client.Post<Relationship>("/v1/relationships", requestOptions, Configuration, cancellationToken);
        }

        /// <inheritdoc />
        /// <summary>Delete Relationship</summary>
        /// <param name="relationshipId">The relationship&#x27;s id for the relationship we are trying to delete</param>
        /// <param name="cancellationToken">Token that allows the task feature to be cancelled</param>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <returns>An operation representing the async API call.</returns>
        public ApiOperation DeleteRelationship(string relationshipId, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'relationshipId' is set
            if (relationshipId == null)
                return new ApiOperation(new ApiResponse { 
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'relationshipId' when calling FriendsRelationshipsApi.DeleteRelationship",
                    ErrorType = ApiErrorType.InvalidParameters,
                });

            // A null relationshipId returns a failed operation at once, with StatusCode -1 and
            // InvalidParameters, so no request is sent and nothing is thrown. An empty string
            // passes this check.
            ApiRequestOptions requestOptions = new ApiRequestOptions();

            string contentType = ApiUtils.SelectHeaderContentType(
                new string[] { });
            if (contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", contentType);
            // The call returns an untyped ApiOperation, so only the problem format is listed as
            // acceptable.
            string accept = ApiUtils.SelectHeaderAccept(
                new[] { "application/problem+json" });
            if (accept != null)
                requestOptions.HeaderParameters.Add("Accept", accept);

            // The key "relationshipId" names the {relationshipId} placeholder in the path passed
            // to Delete.
            requestOptions.PathParameters.Add("relationshipId", ApiUtils.ParameterToString(Configuration, relationshipId));

            requestOptions.Operation = "FriendsRelationshipsApi.DeleteRelationship";
            // The token is added only when AccessToken is non-empty and no Authorization header is
            // already present.
            if (!string.IsNullOrEmpty(Configuration.AccessToken)
                && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            return Client.Delete("/v1/relationships/{relationshipId}", requestOptions, Configuration, cancellationToken);
        }
    }
}
