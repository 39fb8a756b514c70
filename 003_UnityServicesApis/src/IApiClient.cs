/*
 * Transport contract that every generated API class sends its requests through. Each HTTP verb has
 * two overloads: the non-generic one returns ApiOperation with no typed body, and the generic one
 * returns ApiOperation<T> for a response read as T. Every method takes the same four inputs: a
 * relative route that may contain placeholders, the request options carrying headers, path
 * parameters and body, the caller's configuration, and an optional cancellation token. For
 * example, AnalyticsApi passes a route containing {projectId}, with a matching "projectId" entry
 * in PathParameters.
 */
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;

namespace Unity.Services.Apis
{
    public interface IApiClient
    {
        /// <summary>
        /// The cancellation token defaults to none, so a request can only be aborted if the caller
        /// passes a token.
        /// </summary>
        ApiOperation Get(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken));
        ApiOperation<T> Get<T>(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// SubmitEvent uses this non-generic overload because it expects no response model. Only
        /// the operation's response fields describe the outcome.
        /// </summary>
        ApiOperation Post(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken));
        ApiOperation<T> Post<T>(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation Put(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken));
        ApiOperation<T> Put<T>(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation Delete(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken));
        ApiOperation<T> Delete<T>(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation Head(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken));
        ApiOperation<T> Head<T>(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation Options(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken));
        ApiOperation<T> Options<T>(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation Patch(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken));
        ApiOperation<T> Patch<T>(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken));
    }
}
