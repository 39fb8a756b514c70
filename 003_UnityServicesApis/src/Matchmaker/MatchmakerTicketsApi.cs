namespace Unity.Services.Apis.Matchmaker {
    using System;

    using System.Threading;


    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class MatchmakerTicketsApi : IMatchmakerTicketsApi, IApiAccessor
    {
        /// <summary>
        /// <see cref="IApiAccessor.Client"/>
        /// </summary>
        public IApiClient Client { get; }

        /// <summary>
        /// <see cref="IApiAccessor.Configuration"/>
        /// </summary>
        public IApiConfiguration Configuration { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MatchmakerTicketsApi"/> class
        /// using <see cref="ApiClient"/>.
        /// </summary>
        /// <param name="apiClient"><see cref="ApiClient"/> instance.</param>
        public MatchmakerTicketsApi(IApiClient apiClient)
        {
            if (apiClient == null) throw new ArgumentNullException("apiClient");
            this.Client = apiClient;

            this.Configuration = new ApiConfiguration
            {
                BasePath = "https://matchmaker.services.api.unity.com"
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MatchmakerTicketsApi"/> class
        /// using <see cref="ApiClient"/>.
        /// </summary>
        /// <param name="apiClient"><see cref="ApiClient"/> instance.</param>
        /// <param name="apiConfiguration"><see cref="ApiConfiguration"/> instance.</param>
        public MatchmakerTicketsApi(IApiClient apiClient, IApiConfiguration apiConfiguration)
        {
            if (apiClient == null) throw new ArgumentNullException("apiClient");
            if (apiConfiguration == null) throw new ArgumentNullException("apiConfiguration");
            
            this.Client = apiClient;
            this.Configuration = apiConfiguration;
        }


        /// <summary>
        /// <see cref="IApiAccessor.GetBasePath"/>
        /// </summary>
        /// <returns>The base URL.</returns>
        public String GetBasePath() {
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Create a matchmaking ticket                  
        /// </summary>
        /// <exception cref="Unity.Services.Apis.Matchmaker.ApiException">Thrown when fails to make API call</exception>
        /// <param name="createTicketRequest">Request the ticket to be queued to the matchmaker. You need to expose the queue configuration in the your service account.        </param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        public ApiOperation<CreateTicketResponse> CreateTicket(string  impersonatedUserId = null, CreateTicketRequest createTicketRequest = null, CancellationToken cancellationToken = default(CancellationToken))
        { 
            ApiRequestOptions requestOptions = new ApiRequestOptions();
            
            String[] _contentTypes = new String[] {
                "application/json"
            };

            String[] _accepts = new String[] {
                "application/json"
            };

            var contentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", contentType);

            var accepts = ApiUtils.SelectHeaderAccept(_accepts);
            if (accepts != null)
                requestOptions.HeaderParameters.Add("Accept", accepts);
            
            if (impersonatedUserId != null)
                requestOptions.HeaderParameters.Add("impersonated-user-id", ApiUtils.ParameterToString(Configuration, impersonatedUserId)); // header parameter
            

            
            requestOptions.Data = createTicketRequest;
            requestOptions.Operation = "MatchmakerTicketsApi.CreateTicket";

            // authentication (oauth2) required
            // service account
            if (!string.IsNullOrEmpty(Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // authentication (uas) required
            // project access
            if (!string.IsNullOrEmpty(Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // make the HTTP request
            
            var response = Client.Post<CreateTicketResponse>("/v2/tickets", 
                requestOptions, Configuration, cancellationToken);
            
            return response;
        }
        /// <summary>
        /// Delete a matchmaking ticket. You can only delete tickets that are not yet assigned to a match.                  
        /// </summary>
        /// <exception cref="Unity.Services.Apis.Matchmaker.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        public ApiOperation DeleteTicket(string  id, string  impersonatedUserId = null, CancellationToken cancellationToken = default(CancellationToken))
        { 
            // verify the required parameter 'id' is set
            if (id == null)
                return new ApiOperation(new ApiResponse()
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'id' when calling MatchmakerTicketsApi.DeleteTicket",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            
            ApiRequestOptions requestOptions = new ApiRequestOptions();
            
            String[] _contentTypes = new String[] {
                
            };

            String[] _accepts = new String[] {
                "application/json"
            };

            var contentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", contentType);

            var accepts = ApiUtils.SelectHeaderAccept(_accepts);
            if (accepts != null)
                requestOptions.HeaderParameters.Add("Accept", accepts);
            
            requestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "id", id)); // query parameter
            if (impersonatedUserId != null)
                requestOptions.HeaderParameters.Add("impersonated-user-id", ApiUtils.ParameterToString(Configuration, impersonatedUserId)); // header parameter
            

            
            requestOptions.Operation = "MatchmakerTicketsApi.DeleteTicket";

            // authentication (oauth2) required
            // service account
            if (!string.IsNullOrEmpty(Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // authentication (uas) required
            // project access
            if (!string.IsNullOrEmpty(Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // make the HTTP request
            
            var response = Client.Delete("/v2/tickets", 
                requestOptions, Configuration, cancellationToken);
            
            return response;
        }
        /// <summary>
        /// Get matchmaking ticket status                  
        /// </summary>
        /// <exception cref="Unity.Services.Apis.Matchmaker.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        public ApiOperation<TicketStatusResponse> GetTicketStatus(string  id, string  impersonatedUserId = null, CancellationToken cancellationToken = default(CancellationToken))
        { 
            // verify the required parameter 'id' is set
            if (id == null)
                return new ApiOperation<TicketStatusResponse>(new ApiResponse<TicketStatusResponse>()
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'id' when calling MatchmakerTicketsApi.GetTicketStatus",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            
            ApiRequestOptions requestOptions = new ApiRequestOptions();
            
            String[] _contentTypes = new String[] {
                
            };

            String[] _accepts = new String[] {
                "application/json"
            };

            var contentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (contentType != null)
                requestOptions.HeaderParameters.Add("Content-Type", contentType);

            var accepts = ApiUtils.SelectHeaderAccept(_accepts);
            if (accepts != null)
                requestOptions.HeaderParameters.Add("Accept", accepts);
            
            requestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "id", id)); // query parameter
            if (impersonatedUserId != null)
                requestOptions.HeaderParameters.Add("impersonated-user-id", ApiUtils.ParameterToString(Configuration, impersonatedUserId)); // header parameter
            

            
            requestOptions.Operation = "MatchmakerTicketsApi.GetTicketStatus";

            // authentication (oauth2) required
            // service account
            if (!string.IsNullOrEmpty(Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // authentication (uas) required
            // project access
            if (!string.IsNullOrEmpty(Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // make the HTTP request
            
            var response = Client.Get<TicketStatusResponse>("/v2/tickets/status", 
                requestOptions, Configuration, cancellationToken);
            
            return response;
        }
    }
}
