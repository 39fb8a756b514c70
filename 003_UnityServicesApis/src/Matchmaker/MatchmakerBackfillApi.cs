namespace Unity.Services.Apis.Matchmaker {
    using System;

    using System.Linq;
    using System.Threading;


    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class MatchmakerBackfillApi : IMatchmakerBackfillApi, IApiAccessor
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
        /// Initializes a new instance of the <see cref="MatchmakerBackfillApi"/> class
        /// using <see cref="ApiClient"/>.
        /// </summary>
        /// <param name="apiClient"><see cref="ApiClient"/> instance.</param>
        public MatchmakerBackfillApi(IApiClient apiClient)
        {
            if (apiClient == null) throw new ArgumentNullException("apiClient");
            this.Client = apiClient;

            this.Configuration = new ApiConfiguration
            {
                BasePath = "https://matchmaker.services.api.unity.com"
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MatchmakerBackfillApi"/> class
        /// using <see cref="ApiClient"/>.
        /// </summary>
        /// <param name="apiClient"><see cref="ApiClient"/> instance.</param>
        /// <param name="apiConfiguration"><see cref="ApiConfiguration"/> instance.</param>
        public MatchmakerBackfillApi(IApiClient apiClient, IApiConfiguration apiConfiguration)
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
        /// Approve a backfill ticket. An approved ticket cannot be assigned to a match. This endpoint can optionally return the ticket if there are changes.            
        /// </summary>
        /// <exception cref="Unity.Services.Apis.Matchmaker.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Id ticket identifier.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        public ApiOperation<BackfillTicket> ApproveBackfillTicket(string  id, CancellationToken cancellationToken = default(CancellationToken))
        { 
            // verify the required parameter 'id' is set
            if (id == null)
                return new ApiOperation<BackfillTicket>(new ApiResponse<BackfillTicket>()
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'id' when calling MatchmakerBackfillApi.ApproveBackfillTicket",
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
            
            requestOptions.PathParameters.Add("id", ApiUtils.ParameterToString(Configuration, id)); // path parameter
            

            
            requestOptions.Operation = "MatchmakerBackfillApi.ApproveBackfillTicket";

            // authentication (oauth2) required
            // oauth required
            if (!string.IsNullOrEmpty(Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // make the HTTP request
            
            var response = Client.Post<BackfillTicket>("/v2/backfill/{id}/approvals", 
                requestOptions, Configuration, cancellationToken);
            
            return response;
        }
        /// <summary>
        /// Create a backfill ticket. This needs to be added to the matchmaker infrastructure. Configuration is taken from the service account.            
        /// </summary>
        /// <exception cref="Unity.Services.Apis.Matchmaker.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        public ApiOperation<CreateBackfillTicketResponse> CreateBackfillTicket(CreateBackfillTicketRequest createBackfillTicketRequest = null, CancellationToken cancellationToken = default(CancellationToken))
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
            


            
            requestOptions.Data = createBackfillTicketRequest;
            requestOptions.Operation = "MatchmakerBackfillApi.CreateBackfillTicket";

            // authentication (oauth2) required
            // oauth required
            if (!string.IsNullOrEmpty(Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // make the HTTP request
            
            var response = Client.Post<CreateBackfillTicketResponse>("/v2/backfill", 
                requestOptions, Configuration, cancellationToken);
            
            return response;
        }
        /// <summary>
        /// Update the backfill ticket.            
        /// </summary>
        /// <exception cref="Unity.Services.Apis.Matchmaker.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Id ticket identifier.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        public ApiOperation UpdateBackfillTicket(string  id, BackfillTicket backfillTicket = null, CancellationToken cancellationToken = default(CancellationToken))
        { 
            // verify the required parameter 'id' is set
            if (id == null)
                return new ApiOperation(new ApiResponse()
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'id' when calling MatchmakerBackfillApi.UpdateBackfillTicket",
                    ErrorType = ApiErrorType.InvalidParameters
                });
            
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
            
            requestOptions.PathParameters.Add("id", ApiUtils.ParameterToString(Configuration, id)); // path parameter
            

            
            requestOptions.Data = backfillTicket;
            requestOptions.Operation = "MatchmakerBackfillApi.UpdateBackfillTicket";

            // authentication (oauth2) required
            // oauth required
            if (!string.IsNullOrEmpty(Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // make the HTTP request
            
            var response = Client.Put("/v2/backfill/{id}", 
                requestOptions, Configuration, cancellationToken);
            
            return response;
        }
        /// <summary>
        /// Delete the backfill ticket.            
        /// </summary>
        /// <exception cref="Unity.Services.Apis.Matchmaker.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Id ticket identifier.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        public ApiOperation DeleteBackfillTicket(string  id, CancellationToken cancellationToken = default(CancellationToken))
        { 
            // verify the required parameter 'id' is set
            if (id == null)
                return new ApiOperation(new ApiResponse()
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'id' when calling MatchmakerBackfillApi.DeleteBackfillTicket",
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
            
            requestOptions.PathParameters.Add("id", ApiUtils.ParameterToString(Configuration, id)); // path parameter
            

            
            requestOptions.Operation = "MatchmakerBackfillApi.DeleteBackfillTicket";

            // authentication (oauth2) required
            // oauth required
            if (!string.IsNullOrEmpty(Configuration.AccessToken) && !requestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // make the HTTP request
            
            var response = Client.Delete("/v2/backfill/{id}", 
                requestOptions, Configuration, cancellationToken);
            
            return response;
        }
    }
}
