/*
 * Each verb method passes its HttpMethod to Send or Send<T>, which wrap SendWithRetriesAsync in an
 * ApiOperation. That loop makes a fresh response per attempt, calls SendOnceAsync, and for typed
 * calls runs ReadData on a successful answer before consulting the retry policy. SendOnceAsync
 * builds the message through BuildRequest (which uses BuildUrl and SerializeBody), applies the
 * per-attempt time limit and maps each kind of failure to an ErrorType instead of throwing. The
 * only state shared across calls is the HttpClient, RetryPolicy and SerializerSettings; a
 * request's own state lives in its response object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Unity.Services.Apis
{
    /// <summary>
    /// Sends the Apis' requests over System.Net.Http. The URL is the configuration's BasePath
    /// followed by the path, whose {name} placeholders are filled from the options' path
    /// parameters, then the query parameters. Bodies go out as JSON and answers are read as JSON.
    /// Operations never throw: failures come back in the response's ErrorType (Network when no
    /// answer came, Http for a non-2xx status, Deserialization when the body could not be read,
    /// Canceled when the token was cancelled, InvalidParameters when no request could be built).
    /// After each failed attempt the retry policy decides whether to try again.
    /// </summary>
    public class ApiClient : IApiClient
    {
        /// <summary>
        /// The infinite timeout keeps HttpClient's own 100-second default from cutting requests
        /// short; the limit is instead applied per attempt from configuration.Timeout in
        /// SendOnceAsync.
        /// </summary>
        static readonly HttpClient s_SharedHttpClient = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        readonly HttpClient m_HttpClient;

        /// <summary>
        /// A client using <paramref name="retryPolicy"/> (by default one that retries network
        /// failures twice) and <paramref name="httpClient"/> (by default one shared client; the
        /// per-attempt time limit comes from the configuration's Timeout).
        /// </summary>
        public ApiClient(IRetryPolicy retryPolicy = null, HttpClient httpClient = null)
        {
            RetryPolicy = retryPolicy ?? new RetryPolicy();
            // A caller-supplied client is used as given, so its own Timeout still applies
            // alongside configuration.Timeout.
            m_HttpClient = httpClient ?? s_SharedHttpClient;
        }

        /// <summary>Asked after each failed attempt whether to try again; null never retries.</summary>
        public IRetryPolicy RetryPolicy { get; set; }

        /// <summary>Settings for writing bodies and reading answers.</summary>
        public JsonSerializerSettings SerializerSettings { get; set; } = new JsonSerializerSettings();

        public ApiOperation Get(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken))
            => Send(HttpMethod.Get, path, options, configuration, cancellationToken);

        public ApiOperation<T> Get<T>(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken))
            => Send<T>(HttpMethod.Get, path, options, configuration, cancellationToken);

        public ApiOperation Post(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken))
            => Send(HttpMethod.Post, path, options, configuration, cancellationToken);

        public ApiOperation<T> Post<T>(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken))
            => Send<T>(HttpMethod.Post, path, options, configuration, cancellationToken);

        public ApiOperation Put(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken))
            => Send(HttpMethod.Put, path, options, configuration, cancellationToken);

        public ApiOperation<T> Put<T>(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken))
            => Send<T>(HttpMethod.Put, path, options, configuration, cancellationToken);

        public ApiOperation Delete(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken))
            => Send(HttpMethod.Delete, path, options, configuration, cancellationToken);

        public ApiOperation<T> Delete<T>(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken))
            => Send<T>(HttpMethod.Delete, path, options, configuration, cancellationToken);

        public ApiOperation Head(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken))
            => Send(HttpMethod.Head, path, options, configuration, cancellationToken);

        public ApiOperation<T> Head<T>(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken))
            => Send<T>(HttpMethod.Head, path, options, configuration, cancellationToken);

        public ApiOperation Options(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken))
            => Send(HttpMethod.Options, path, options, configuration, cancellationToken);

        public ApiOperation<T> Options<T>(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken))
            => Send<T>(HttpMethod.Options, path, options, configuration, cancellationToken);

        public ApiOperation Patch(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken))
            => Send(HttpMethod.Patch, path, options, configuration, cancellationToken);

        public ApiOperation<T> Patch<T>(string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken))
            => Send<T>(HttpMethod.Patch, path, options, configuration, cancellationToken);

        /// <summary>
        /// The URL a request goes to: BasePath (without a trailing "/") + path with its {name}
        /// placeholders filled (URL-escaped), then "?" and the escaped query parameters. A path
        /// that is already an absolute http(s) URL is used without the base path.
        /// </summary>
        public static string BuildUrl(string basePath, string path, ApiRequestOptions options)
        {
            // Placeholders are replaced by plain text substitution, so a name with no matching
            // {name} in the path is ignored and an unmatched placeholder stays in the URL. For
            // example "items/{id}" with id "a b" becomes "items/a%20b".
            var filled = path ?? string.Empty;
            if (options?.PathParameters != null)
            {
                foreach (var parameter in options.PathParameters)
                    filled = filled.Replace("{" + parameter.Key + "}", Uri.EscapeDataString(parameter.Value ?? string.Empty));
            }

            string url;
            if (filled.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || filled.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                url = filled;
            }
            else
            {
                var root = (basePath ?? string.Empty).TrimEnd('/');
                url = filled.Length == 0 || filled[0] == '/' || filled[0] == '?' ? root + filled : root + "/" + filled;
            }

            if (options?.QueryParameters != null && options.QueryParameters.Count > 0)
            {
                // Every value of a key becomes its own pair, so {"k": ["1", "2"]} gives "k=1&k=2".
                // A key whose value list is null throws here, which SendOnceAsync reports as
                // InvalidParameters.
                var query = string.Join("&", options.QueryParameters.SelectMany(parameter => parameter.Value.Select(value =>
                    Uri.EscapeDataString(parameter.Key) + "=" + Uri.EscapeDataString(value ?? string.Empty))));
                // A path that already carries its own "?" gets the extra parameters appended with
                // "&".
                url += (url.Contains("?") ? "&" : "?") + query;
            }
            return url;
        }

        ApiOperation Send(HttpMethod method, string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken)
        {
            // The untyped form passes no reader, so the body is kept only as text in Content.
            return new ApiOperation(SendWithRetriesAsync(method, path, options, configuration, cancellationToken,
                () => new ApiResponse(), null));
        }

        ApiOperation<T> Send<T>(HttpMethod method, string path, ApiRequestOptions options, IApiConfiguration configuration, CancellationToken cancellationToken)
        {
            return new ApiOperation<T>(SendWithRetriesAsync(method, path, options, configuration, cancellationToken,
                () => new ApiResponse<T>(), ReadData));
        }

        async Task<TResponse> SendWithRetriesAsync<TResponse>(HttpMethod method, string path, ApiRequestOptions options,
            IApiConfiguration configuration, CancellationToken cancellationToken, Func<TResponse> createResponse, Action<TResponse> readData)
            where TResponse : ApiResponse
        {
            // attempt counts from 0, so the policy sees 0 after the first failure, 1 after the
            // second, and so on; the loop ends only through a return.
            for (var attempt = 0; ; attempt++)
            {
                // A new response per attempt keeps headers, content and errors of an earlier
                // attempt from leaking into the result.
                var response = createResponse();
                response.Operation = options?.Operation;
                await SendOnceAsync(method, path, options, configuration, response, cancellationToken).ConfigureAwait(false);
                // Reading happens before the retry decision, so a body that fails to deserialize
                // becomes a Deserialization error that the policy may choose to retry.
                if (response.ErrorType == ApiErrorType.None && readData != null)
                    readData(response);

                // Cancellation and unbuildable requests are never retried, since another attempt
                // would fail the same way.
                if (response.ErrorType == ApiErrorType.None
                    || response.ErrorType == ApiErrorType.Canceled
                    || response.ErrorType == ApiErrorType.InvalidParameters
                    || cancellationToken.IsCancellationRequested)
                    return response;

                var policy = RetryPolicy?.Policy;
                if (policy == null)
                    return response;

                bool retry;
                try
                {
                    // An exception thrown by the policy counts as "do not retry", so the last
                    // failed response is returned rather than the exception.
                    retry = await policy(response, attempt).ConfigureAwait(false);
                }
                catch (Exception)
                {
                    retry = false;
                }
                if (!retry || cancellationToken.IsCancellationRequested)
                    return response;
            }
        }

        async Task SendOnceAsync(HttpMethod method, string path, ApiRequestOptions options, IApiConfiguration configuration,
            ApiResponse response, CancellationToken cancellationToken)
        {
            HttpRequestMessage request;
            try
            {
                request = BuildRequest(method, path, options, configuration);
            }
            catch (Exception e)
            {
                // -1 marks that no request was sent at all, as opposed to a real HTTP status.
                response.StatusCode = -1;
                response.ErrorType = ApiErrorType.InvalidParameters;
                response.ErrorText = "The request could not be built: " + e.Message;
                return;
            }

            using (request)
            using (var attemptSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                // configuration.Timeout is in milliseconds; zero or less sets no per-attempt
                // limit. The linked source lets both the caller's token and this timer stop the
                // attempt.
                if (configuration.Timeout > 0)
                    attemptSource.CancelAfter(configuration.Timeout);
                try
                {
                    // ResponseContentRead buffers the whole body before SendAsync returns, so the
                    // timer covers the download too.
                    using (var httpResponse = await m_HttpClient.SendAsync(request, HttpCompletionOption.ResponseContentRead, attemptSource.Token).ConfigureAwait(false))
                    {
                        response.StatusCode = (int)httpResponse.StatusCode;
                        // Content headers are written after the message headers, so a name present
                        // in both ends up with the content header's value; multiple values of one
                        // header are joined with ", ".
                        foreach (var header in httpResponse.Headers.Concat(httpResponse.Content.Headers))
                            response.Headers[header.Key] = string.Join(", ", header.Value);
                        response.Content = await httpResponse.Content.ReadAsStringAsync(attemptSource.Token).ConfigureAwait(false);

                        if (!httpResponse.IsSuccessStatusCode)
                        {
                            response.ErrorType = ApiErrorType.Http;
                            // An empty error body falls back to status and reason, such as "404
                            // Not Found".
                            response.ErrorText = string.IsNullOrEmpty(response.Content)
                                ? $"{response.StatusCode} {httpResponse.ReasonPhrase}"
                                : response.Content;
                        }
                    }
                }
                catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
                {
                    // This catch must stay before the next one: it tells a caller's cancellation
                    // apart from the attempt timer firing, which the following catch reports as a
                    // Network timeout.
                    response.ErrorType = ApiErrorType.Canceled;
                    response.ErrorText = "The request was canceled.";
                }
                catch (OperationCanceledException)
                {
                    response.ErrorType = ApiErrorType.Network;
                    response.ErrorText = $"The request timed out after {configuration.Timeout} ms.";
                }
                catch (Exception e)
                {
                    // HttpRequestException (refused, unreachable, reset) and IOException while
                    // reading the body: no usable answer came back.
                    response.ErrorType = ApiErrorType.Network;
                    response.ErrorText = e.InnerException != null ? e.Message + " " + e.InnerException.Message : e.Message;
                }
            }
        }

        HttpRequestMessage BuildRequest(HttpMethod method, string path, ApiRequestOptions options, IApiConfiguration configuration)
        {
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));
            // Null options are treated as empty, so no body, parameters or extra headers are sent.
            options = options ?? new ApiRequestOptions();

            // UriKind.Absolute makes a relative result, such as one from an empty BasePath, throw,
            // which surfaces as InvalidParameters.
            var request = new HttpRequestMessage(method, new Uri(BuildUrl(configuration.BasePath, path, options), UriKind.Absolute));
            try
            {
                // Per-request header parameters are copied after the configuration defaults and
                // override them, with names compared case-insensitively.
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (configuration.DefaultHeaders != null)
                {
                    foreach (var header in configuration.DefaultHeaders)
                        headers[header.Key] = header.Value;
                }
                if (options.HeaderParameters != null)
                {
                    foreach (var header in options.HeaderParameters)
                        headers[header.Key] = header.Value;
                }

                headers.TryGetValue("Content-Type", out var contentType);
                // Content-Type is a content header and cannot go on the request headers, so it is
                // taken out here and set on the body instead; without a body it is dropped.
                headers.Remove("Content-Type");

                if (options.Data != null)
                {
                    request.Content = new ByteArrayContent(SerializeBody(options.Data, contentType));
                    request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType ?? "application/json");
                }

                foreach (var header in headers)
                {
                    // Headers that the request rejects, which are typically content headers such
                    // as Content-Length, are retried on the content; if there is no body they are
                    // silently dropped.
                    if (request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                        continue;
                    if (request.Content != null)
                        request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                return request;
            }
            catch
            {
                // Disposing here keeps a half-built message from being leaked, because the
                // caller's using never receives it.
                request.Dispose();
                throw;
            }
        }

        byte[] SerializeBody(object data, string contentType)
        {
            switch (data)
            {
                case byte[] bytes:
                    return bytes;
                // A string goes out raw only when an explicit non-JSON content type is given.
                // "abc" with text/plain is sent as the bytes of abc, while with no content type it
                // is serialized as the JSON string "\"abc\"".
                case string text when contentType != null && !ApiUtils.IsJsonMime(contentType):
                    return Encoding.UTF8.GetBytes(text);
                default:
                    var serializer = JsonSerializer.Create(SerializerSettings);
                    using (var writer = new StringWriter())
                    {
                        serializer.Serialize(writer, data);
                        return Encoding.UTF8.GetBytes(writer.ToString());
                    }
            }
        }

        void ReadData<T>(ApiResponse<T> response)
        {
            var content = response.Content;
            // An empty or whitespace body leaves Data at its default without flagging an error,
            // which covers 204-style answers.
            if (string.IsNullOrWhiteSpace(content))
                return;

            // For string results a body not starting with a quote is taken as plain text. The body
            // hello gives "hello", while "hello" in quotes is parsed as JSON and also gives hello.
            if (typeof(T) == typeof(string) && content.TrimStart()[0] != '"')
            {
                response.Data = (T)(object)content;
                return;
            }

            try
            {
                var serializer = JsonSerializer.Create(SerializerSettings);
                // Anything after the first JSON value, such as "{}x", is treated as an error
                // instead of being ignored.
                serializer.CheckAdditionalContent = true;
                using (var reader = new JsonTextReader(new StringReader(content)))
                    response.Data = serializer.Deserialize<T>(reader);
            }
            catch (Exception e)
            {
                // Data is reset so a partly read value is never returned alongside the error.
                response.Data = default(T);
                response.ErrorType = ApiErrorType.Deserialization;
                response.ErrorText = $"The answer could not be read as {typeof(T).Name}: {e.Message}";
            }
        }
    }
}
