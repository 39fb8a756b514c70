using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Unity.Services.Apis;

namespace Unity.Services.Apis.CloudSave
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class CloudSaveFilesApi : ICloudSaveFilesApi, IApiAccessor
    {
        /// <summary>
        /// Gets the IApiClient of the CloudSaveFilesApi instance.
        /// </summary>
        public IApiClient Client { get; }

        /// <summary>
        /// Gets the IApiConfiguration of the CloudSaveFilesApi instance.
        /// </summary>
        public IApiConfiguration Configuration { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CloudSaveFilesApi"/> class
        /// using default configuration
        /// </summary>
        /// <param name="apiClient">An API client</param>
        public CloudSaveFilesApi(IApiClient apiClient)
        {
            if (apiClient == null)
                throw new ArgumentNullException(nameof(apiClient));

            Client = apiClient;
            Configuration = new ApiConfiguration()
            {
                BasePath = "https://cloud-save.services.api.unity.com"
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CloudSaveFilesApi"/> class
        /// </summary>
        /// <param name="apiClient">An API client</param>
        /// <param name="apiConfiguration">A configuration object</param>
        public CloudSaveFilesApi(IApiClient apiClient, IApiConfiguration apiConfiguration)
        {
            if (apiClient == null)
                throw new ArgumentNullException(nameof(apiClient));

            if (apiConfiguration == null)
                throw new ArgumentNullException(nameof(apiConfiguration));

            Client = apiClient;
            Configuration = apiConfiguration;
        }

        /// <summary>
        /// Provides the base path of the API client.
        /// </summary>
        /// <returns>The base path</returns>
        public String GetBasePath()
        {
            return this.Configuration.BasePath;
        }


        /// <summary>
        /// Returns metadata for all player files. Method accepts either an OAuth 2.0 bearer token or basic auth with key ID and secret key credentials. &lt;p&gt; More info: &lt;a href&#x3D;&#39;https://docs.unity.com/ugs/en-us/manual/cloud-save/manual/concepts/admin-api&#39;&gt;https://docs.unity.com/ugs/en-us/manual/cloud-save/manual/concepts/admin-api&lt;/a&gt;
        /// </summary>
        /// <exception cref="Unity.Services.Apis.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">The project ID.</param>
        /// <param name="playerId">The player ID.</param>
        /// <param name="after">Only return files after the given key. (optional)</param>
        /// <returns>FileList</returns>
        public ApiOperation<FileList> ListPlayerFiles(string projectId, string playerId, string after = default, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                return new ApiOperation<FileList>(new ApiResponse<FileList>()
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling CloudSaveFilesApi.ListPlayerFiles",
                    ErrorType = ApiErrorType.InvalidParameters,
                });
            }

            // verify the required parameter 'playerId' is set
            if (playerId == null)
            {
                return new ApiOperation<FileList>(new ApiResponse<FileList>()
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerId' when calling CloudSaveFilesApi.ListPlayerFiles",
                    ErrorType = ApiErrorType.InvalidParameters,
                });
            }


            ApiRequestOptions apiRequestOptions = new ApiRequestOptions();

            string[] httpContentTypes = new string[]
            {
            };

            string[] httpAcceptTypes = new string[]
            {
                "application/json",
                "application/problem+json"
            };

            var httpContentType = ApiUtils.SelectHeaderContentType(httpContentTypes);

            if (httpContentType != null) {
                apiRequestOptions.HeaderParameters.Add("Content-Type", httpContentType);
            }

            // to determine the Accept header
            var httpHeaderAccept = ApiUtils.SelectHeaderAccept(httpAcceptTypes);

            if (httpHeaderAccept != null) {
                apiRequestOptions.HeaderParameters.Add("Accept", httpHeaderAccept);
            }

            // path parameters

            apiRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            apiRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId)); // path parameter


            // query parameters
            if (after != null)
                apiRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "after", after)); // query parameter

            apiRequestOptions.Operation = "CloudSaveFilesApi.ListPlayerFiles";


            // authentication (BasicAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken) && !apiRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                apiRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // authentication (UnityAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken) && !apiRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                apiRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // make the HTTP request

            return Client.Get<FileList>("/v1/files/projects/{projectId}/players/{playerId}/items", apiRequestOptions, Configuration, cancellationToken);
        }

        /// <summary>
        /// Generates a temporary, authenticated download URL for a player file. The URL becomes invalid after 3600 seconds (1 hour). Method accepts either an OAuth 2.0 bearer token or basic auth with key ID and secret key credentials. &lt;p&gt; More info: &lt;a href&#x3D;&#39;https://docs.unity.com/ugs/en-us/manual/cloud-save/manual/concepts/admin-api&#39;&gt;https://docs.unity.com/ugs/en-us/manual/cloud-save/manual/concepts/admin-api&lt;/a&gt;
        /// </summary>
        /// <exception cref="Unity.Services.Apis.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">The project ID.</param>
        /// <param name="playerId">The player ID.</param>
        /// <param name="key">The file key.</param>
        /// <returns>SignedUrlResponse</returns>
        public ApiOperation<SignedUrlResponse> GetDownloadUrl(string projectId, string playerId, string key, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                return new ApiOperation<SignedUrlResponse>(new ApiResponse<SignedUrlResponse>()
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling CloudSaveFilesApi.GetDownloadUrl",
                    ErrorType = ApiErrorType.InvalidParameters,
                });
            }

            // verify the required parameter 'playerId' is set
            if (playerId == null)
            {
                return new ApiOperation<SignedUrlResponse>(new ApiResponse<SignedUrlResponse>()
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerId' when calling CloudSaveFilesApi.GetDownloadUrl",
                    ErrorType = ApiErrorType.InvalidParameters,
                });
            }

            // verify the required parameter 'key' is set
            if (key == null)
            {
                return new ApiOperation<SignedUrlResponse>(new ApiResponse<SignedUrlResponse>()
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'key' when calling CloudSaveFilesApi.GetDownloadUrl",
                    ErrorType = ApiErrorType.InvalidParameters,
                });
            }


            ApiRequestOptions apiRequestOptions = new ApiRequestOptions();

            string[] httpContentTypes = new string[]
            {
            };

            string[] httpAcceptTypes = new string[]
            {
                "application/json",
                "application/problem+json"
            };

            var httpContentType = ApiUtils.SelectHeaderContentType(httpContentTypes);

            if (httpContentType != null) {
                apiRequestOptions.HeaderParameters.Add("Content-Type", httpContentType);
            }

            // to determine the Accept header
            var httpHeaderAccept = ApiUtils.SelectHeaderAccept(httpAcceptTypes);

            if (httpHeaderAccept != null) {
                apiRequestOptions.HeaderParameters.Add("Accept", httpHeaderAccept);
            }

            // path parameters

            apiRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            apiRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId)); // path parameter
            apiRequestOptions.PathParameters.Add("key", ApiUtils.ParameterToString(Configuration, key)); // path parameter


            // query parameters

            apiRequestOptions.Operation = "CloudSaveFilesApi.GetDownloadUrl";


            // authentication (BasicAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken) && !apiRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                apiRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // authentication (UnityAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken) && !apiRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                apiRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // make the HTTP request

            return Client.Get<SignedUrlResponse>("/v1/files/projects/{projectId}/players/{playerId}/items/{key}", apiRequestOptions, Configuration, cancellationToken);
        }

        /// <summary>
        /// Generates a temporary, authenticated upload URL for a player file. The URL becomes invalid after 3600 seconds (1 hour). Method accepts either an OAuth 2.0 bearer token or basic auth with key ID and secret key credentials. &lt;p&gt; More info: &lt;a href&#x3D;&#39;https://docs.unity.com/ugs/en-us/manual/cloud-save/manual/concepts/admin-api&#39;&gt;https://docs.unity.com/ugs/en-us/manual/cloud-save/manual/concepts/admin-api&lt;/a&gt;
        /// </summary>
        /// <exception cref="Unity.Services.Apis.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">The project ID.</param>
        /// <param name="playerId">The player ID.</param>
        /// <param name="key">The file key.</param>
        /// <param name="fileDetails">The file content type and checksum. (optional)</param>
        /// <returns>SignedUrlResponse</returns>
        public ApiOperation<SignedUrlResponse> GetUploadUrl(string projectId, string playerId, string key, FileDetails fileDetails = default, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                return new ApiOperation<SignedUrlResponse>(new ApiResponse<SignedUrlResponse>()
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling CloudSaveFilesApi.GetUploadUrl",
                    ErrorType = ApiErrorType.InvalidParameters,
                });
            }

            // verify the required parameter 'playerId' is set
            if (playerId == null)
            {
                return new ApiOperation<SignedUrlResponse>(new ApiResponse<SignedUrlResponse>()
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerId' when calling CloudSaveFilesApi.GetUploadUrl",
                    ErrorType = ApiErrorType.InvalidParameters,
                });
            }

            // verify the required parameter 'key' is set
            if (key == null)
            {
                return new ApiOperation<SignedUrlResponse>(new ApiResponse<SignedUrlResponse>()
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'key' when calling CloudSaveFilesApi.GetUploadUrl",
                    ErrorType = ApiErrorType.InvalidParameters,
                });
            }


            ApiRequestOptions apiRequestOptions = new ApiRequestOptions();

            string[] httpContentTypes = new string[]
            {
                "application/json"
            };

            string[] httpAcceptTypes = new string[]
            {
                "application/json",
                "application/problem+json"
            };

            var httpContentType = ApiUtils.SelectHeaderContentType(httpContentTypes);

            if (httpContentType != null) {
                apiRequestOptions.HeaderParameters.Add("Content-Type", httpContentType);
            }

            // to determine the Accept header
            var httpHeaderAccept = ApiUtils.SelectHeaderAccept(httpAcceptTypes);

            if (httpHeaderAccept != null) {
                apiRequestOptions.HeaderParameters.Add("Accept", httpHeaderAccept);
            }

            // path parameters

            apiRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            apiRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId)); // path parameter
            apiRequestOptions.PathParameters.Add("key", ApiUtils.ParameterToString(Configuration, key)); // path parameter


            // body params

            apiRequestOptions.Data = fileDetails;

            apiRequestOptions.Operation = "CloudSaveFilesApi.GetUploadUrl";


            // authentication (BasicAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken) && !apiRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                apiRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // authentication (UnityAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken) && !apiRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                apiRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // make the HTTP request

            return Client.Post<SignedUrlResponse>("/v1/files/projects/{projectId}/players/{playerId}/items/{key}", apiRequestOptions, Configuration, cancellationToken);
        }

        /// <summary>
        /// Removes a player file. Method accepts either an OAuth 2.0 bearer token or basic auth with key ID and secret key credentials. &lt;p&gt; More info: &lt;a href&#x3D;&#39;https://docs.unity.com/ugs/en-us/manual/cloud-save/manual/concepts/admin-api&#39;&gt;https://docs.unity.com/ugs/en-us/manual/cloud-save/manual/concepts/admin-api&lt;/a&gt;
        /// </summary>
        /// <exception cref="Unity.Services.Apis.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">The project ID.</param>
        /// <param name="playerId">The player ID.</param>
        /// <param name="key">The file key.</param>
        /// <param name="writeLock">The file write lock. (optional)</param>
        public ApiOperation DeleteFile(string projectId, string playerId, string key, string writeLock = default, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                return new ApiOperation(new ApiResponse()
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling CloudSaveFilesApi.DeleteFile",
                    ErrorType = ApiErrorType.InvalidParameters,
                });
            }

            // verify the required parameter 'playerId' is set
            if (playerId == null)
            {
                return new ApiOperation(new ApiResponse()
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerId' when calling CloudSaveFilesApi.DeleteFile",
                    ErrorType = ApiErrorType.InvalidParameters,
                });
            }

            // verify the required parameter 'key' is set
            if (key == null)
            {
                return new ApiOperation(new ApiResponse()
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'key' when calling CloudSaveFilesApi.DeleteFile",
                    ErrorType = ApiErrorType.InvalidParameters,
                });
            }


            ApiRequestOptions apiRequestOptions = new ApiRequestOptions();

            string[] httpContentTypes = new string[]
            {
            };

            string[] httpAcceptTypes = new string[]
            {
                "application/problem+json"
            };

            var httpContentType = ApiUtils.SelectHeaderContentType(httpContentTypes);

            if (httpContentType != null) {
                apiRequestOptions.HeaderParameters.Add("Content-Type", httpContentType);
            }

            // to determine the Accept header
            var httpHeaderAccept = ApiUtils.SelectHeaderAccept(httpAcceptTypes);

            if (httpHeaderAccept != null) {
                apiRequestOptions.HeaderParameters.Add("Accept", httpHeaderAccept);
            }

            // path parameters

            apiRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            apiRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId)); // path parameter
            apiRequestOptions.PathParameters.Add("key", ApiUtils.ParameterToString(Configuration, key)); // path parameter


            // query parameters

            if (writeLock != null)
                apiRequestOptions.QueryParameters.Add(ApiUtils.ParameterToMultiMap(Configuration, "", "writeLock", writeLock)); // query parameter

            apiRequestOptions.Operation = "CloudSaveFilesApi.DeleteFile";


            // authentication (BasicAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken) && !apiRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                apiRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // authentication (UnityAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken) && !apiRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                apiRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // make the HTTP request

            return Client.Delete("/v1/files/projects/{projectId}/players/{playerId}/items/{key}", apiRequestOptions, Configuration, cancellationToken);
        }

        /// <summary>
        /// Returns the specified file metadata. Method accepts either an OAuth 2.0 bearer token or basic auth with key ID and secret key credentials. &lt;p&gt; More info: &lt;a href&#x3D;&#39;https://docs.unity.com/ugs/en-us/manual/cloud-save/manual/concepts/admin-api&#39;&gt;https://docs.unity.com/ugs/en-us/manual/cloud-save/manual/concepts/admin-api&lt;/a&gt;
        /// </summary>
        /// <exception cref="Unity.Services.Apis.ApiException">Thrown when fails to make API call</exception>
        /// <param name="projectId">The project ID.</param>
        /// <param name="playerId">The player ID.</param>
        /// <param name="key">The file key.</param>
        /// <returns>FileItem</returns>
        public ApiOperation<FileItem> GetFileMetadata(string projectId, string playerId, string key, CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'projectId' is set
            if (projectId == null)
            {
                return new ApiOperation<FileItem>(new ApiResponse<FileItem>()
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'projectId' when calling CloudSaveFilesApi.GetFileMetadata",
                    ErrorType = ApiErrorType.InvalidParameters,
                });
            }

            // verify the required parameter 'playerId' is set
            if (playerId == null)
            {
                return new ApiOperation<FileItem>(new ApiResponse<FileItem>()
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'playerId' when calling CloudSaveFilesApi.GetFileMetadata",
                    ErrorType = ApiErrorType.InvalidParameters,
                });
            }

            // verify the required parameter 'key' is set
            if (key == null)
            {
                return new ApiOperation<FileItem>(new ApiResponse<FileItem>()
                {
                    StatusCode = -1,
                    ErrorText = "Missing required parameter 'key' when calling CloudSaveFilesApi.GetFileMetadata",
                    ErrorType = ApiErrorType.InvalidParameters,
                });
            }


            ApiRequestOptions apiRequestOptions = new ApiRequestOptions();

            string[] httpContentTypes = new string[]
            {
            };

            string[] httpAcceptTypes = new string[]
            {
                "application/json",
                "application/problem+json"
            };

            var httpContentType = ApiUtils.SelectHeaderContentType(httpContentTypes);

            if (httpContentType != null) {
                apiRequestOptions.HeaderParameters.Add("Content-Type", httpContentType);
            }

            // to determine the Accept header
            var httpHeaderAccept = ApiUtils.SelectHeaderAccept(httpAcceptTypes);

            if (httpHeaderAccept != null) {
                apiRequestOptions.HeaderParameters.Add("Accept", httpHeaderAccept);
            }

            // path parameters

            apiRequestOptions.PathParameters.Add("projectId", ApiUtils.ParameterToString(Configuration, projectId)); // path parameter
            apiRequestOptions.PathParameters.Add("playerId", ApiUtils.ParameterToString(Configuration, playerId)); // path parameter
            apiRequestOptions.PathParameters.Add("key", ApiUtils.ParameterToString(Configuration, key)); // path parameter


            // query parameters

            apiRequestOptions.Operation = "CloudSaveFilesApi.GetFileMetadata";


            // authentication (BasicAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken) && !apiRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                apiRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // authentication (UnityAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken) && !apiRequestOptions.HeaderParameters.ContainsKey("Authorization"))
            {
                apiRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }

            // make the HTTP request

            return Client.Get<FileItem>("/v1/files/projects/{projectId}/players/{playerId}/items/{key}/metadata", apiRequestOptions, Configuration, cancellationToken);
        }
    }
}
