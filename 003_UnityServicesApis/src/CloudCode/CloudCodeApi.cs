using System;
using System.Threading;

namespace Unity.Services.Apis.CloudCode
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class CloudCodeApi : ICloudCodeApi, IApiAccessor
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
        /// Initializes a new instance of the <see cref="CloudCodeApi"/> class
        /// using a Configuration object and client instance.
        ///
        /// </summary>
        /// <param name="apiClient">An instance of ApiClient.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public CloudCodeApi(IApiClient apiClient)
        {
            if (apiClient == null) throw new ArgumentNullException("apiClient");

            Client = apiClient;
            Configuration = new ApiConfiguration { BasePath = "https://cloud-code.services.api.unity.com" };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CloudCodeApi"/> class
        /// using a Configuration, RetryConfiguration, and client instance.
        ///
        /// </summary>
        /// <param name="apiClient">An instance of APIClient.</param>
        /// <param name="apiConfiguration">An instance of APIConfiguration.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public CloudCodeApi(IApiClient apiClient, IApiConfiguration apiConfiguration)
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
            return this.Configuration.BasePath;
        }


        /// <summary>
        /// Run module Runs a module.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">Project for which this command is run</param>
        /// <param name="moduleName">Name of the module that will be run</param>
        /// <param name="functionName">Name of the function within the module that will be run</param>
        /// <param name="runModuleArguments">The arguments for the function call (optional)</param>
        /// <param name = "cancellationToken">Token used to cancel the request.</param>
        /// <returns>An ApiOperation containing the following object type upon completion: RunModuleResponse</returns>
        public ApiOperation<RunModuleResponse> RunModule(string projectId, string moduleName, string functionName, RunModuleArguments runModuleArguments = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                return new ApiOperation<RunModuleResponse>(new ApiResponse<RunModuleResponse>{ StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudCodeApi.RunModule", ErrorType = ApiErrorType.InvalidParameters });
            }

            // verify the required parameter 'moduleName' is set
            if (moduleName == null)
            {
                return new ApiOperation<RunModuleResponse>(new ApiResponse<RunModuleResponse>{ StatusCode = -1, ErrorText = "Missing required parameter 'moduleName' when calling CloudCodeApi.RunModule", ErrorType = ApiErrorType.InvalidParameters });
            }

            // verify the required parameter 'functionName' is set
            if (functionName == null)
            {
                return new ApiOperation<RunModuleResponse>(new ApiResponse<RunModuleResponse>{ StatusCode = -1, ErrorText = "Missing required parameter 'functionName' when calling CloudCodeApi.RunModule", ErrorType = ApiErrorType.InvalidParameters });
            }

            var apiRequestOptions = new ApiRequestOptions
            {
            };

            String[] _contentTypes = new String[] {
                "application/json"
            };


            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                apiRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                apiRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            // authentication (bearertoken) required

            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !apiRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                apiRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (bearertoken) required

            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !apiRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                apiRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // make the HTTP request


            apiRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(this.Configuration, projectId));
            apiRequestOptions.PathParameters.Add("moduleName", ApiUtils.ParameterToString(this.Configuration, moduleName));
            apiRequestOptions.PathParameters.Add("functionName", ApiUtils.ParameterToString(this.Configuration, functionName));

            apiRequestOptions.Data = runModuleArguments;

            apiRequestOptions.Operation = "CloudCodeApi.RunModule";

            var task = this.Client.Post<RunModuleResponse>("/v1/projects/{projectId}/modules/{moduleName}/{functionName}", apiRequestOptions, this.Configuration, cancellationToken);

            return task;

        }

        /// <summary>
        /// Run script Runs a script.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">Project for which this command is run</param>
        /// <param name="scriptName">Name of the script that will be run</param>
        /// <param name="runScriptArguments">The arguments for the script call (optional)</param>
        /// <param name = "cancellationToken">Token used to cancel the request.</param>
        /// <returns>An ApiOperation containing the following object type upon completion: RunScriptResponse</returns>
        public ApiOperation<RunScriptResponse> RunScript(string projectId, string scriptName, RunScriptArguments runScriptArguments = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                return new ApiOperation<RunScriptResponse>(new ApiResponse<RunScriptResponse>{ StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudCodeApi.RunScript", ErrorType = ApiErrorType.InvalidParameters });
            }

            // verify the required parameter 'scriptName' is set
            if (scriptName == null)
            {
                return new ApiOperation<RunScriptResponse>(new ApiResponse<RunScriptResponse>{ StatusCode = -1, ErrorText = "Missing required parameter 'scriptName' when calling CloudCodeApi.RunScript", ErrorType = ApiErrorType.InvalidParameters });
            }

            var apiRequestOptions = new ApiRequestOptions
            {
            };

            String[] _contentTypes = new String[] {
                "application/json"
            };


            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                apiRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                apiRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            // authentication (bearertoken) required

            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !apiRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                apiRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (bearertoken) required

            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !apiRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                apiRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // make the HTTP request


            apiRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(this.Configuration, projectId));
            apiRequestOptions.PathParameters.Add("scriptName", ApiUtils.ParameterToString(this.Configuration, scriptName));

            apiRequestOptions.Data = runScriptArguments;

            apiRequestOptions.Operation = "CloudCodeApi.RunScript";

            var task = this.Client.Post<RunScriptResponse>("/v1/projects/{projectId}/scripts/{scriptName}", apiRequestOptions, this.Configuration, cancellationToken);

            return task;

        }

        /// <summary>
        /// Player Subscription Token Creates a subscription token to authorize a player to a specified project.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">Project for which this command is run</param>
        /// <param name = "cancellationToken">Token used to cancel the request.</param>
        /// <returns>An ApiOperation containing the following object type upon completion: SubscriptionTokenResponse</returns>
        public ApiOperation<SubscriptionTokenResponse> SubscriptionTokenPlayer(string projectId, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                return new ApiOperation<SubscriptionTokenResponse>(new ApiResponse<SubscriptionTokenResponse>{ StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudCodeApi.SubscriptionTokenPlayer", ErrorType = ApiErrorType.InvalidParameters });
            }

            var apiRequestOptions = new ApiRequestOptions
            {
            };

            String[] _contentTypes = new String[] {
            };


            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                apiRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                apiRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            // authentication (bearertoken) required

            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !apiRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                apiRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (bearertoken) required

            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !apiRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                apiRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // make the HTTP request


            apiRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(this.Configuration, projectId));

            apiRequestOptions.Operation = "CloudCodeApi.SubscriptionTokenPlayer";

            var task = this.Client.Post<SubscriptionTokenResponse>("/v1/projects/{projectId}/subscriptions/tokens/player", apiRequestOptions, this.Configuration, cancellationToken);

            return task;

        }

        /// <summary>
        /// Project Subscription Token Creates a subscription token to authorize a project to a specified project.
        /// </summary>
        /// <exception cref="ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">Project for which this command is run</param>
        /// <param name = "cancellationToken">Token used to cancel the request.</param>
        /// <returns>An ApiOperation containing the following object type upon completion: SubscriptionTokenResponse</returns>
        public ApiOperation<SubscriptionTokenResponse> SubscriptionTokenProject(string projectId, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                return new ApiOperation<SubscriptionTokenResponse>(new ApiResponse<SubscriptionTokenResponse>{ StatusCode = -1, ErrorText = "Missing required parameter 'projectId' when calling CloudCodeApi.SubscriptionTokenProject", ErrorType = ApiErrorType.InvalidParameters });
            }

            var apiRequestOptions = new ApiRequestOptions
            {
            };

            String[] _contentTypes = new String[] {
            };


            String[] _accepts = new String[] {
                "application/json",
                "application/problem+json"
            };

            var localVarContentType = ApiUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
            {
                apiRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = ApiUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
            {
                apiRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }

            // authentication (bearertoken) required

            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !apiRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                apiRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (bearertoken) required

            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken) && !apiRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                apiRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // make the HTTP request


            apiRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(this.Configuration, projectId));

            apiRequestOptions.Operation = "CloudCodeApi.SubscriptionTokenProject";

            var task = this.Client.Post<SubscriptionTokenResponse>("/v1/projects/{projectId}/subscriptions/tokens/project", apiRequestOptions, this.Configuration, cancellationToken);

            return task;

        }
    }
}
