/*
 * Sends requests through one static System.Net.Http.HttpClient and turns every outcome into an
 * HttpClientResponse without throwing. CreateRequest builds the message from the method, the
 * absolute URL, the body and the headers. MakeRequestAsync then sends it under a per-call
 * cancellation timeout and reads the body. Failures in building, sending or reading return status
 * 0, empty headers and an empty body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Unity.Services.CloudSave.Internal.Http
{
    /// <summary>
    /// <see cref="IHttpClient"/> over System.Net.Http. All instances share one connection pool.
    /// </summary>
    internal class HttpClient : IHttpClient
    {
        /// <summary>
        /// Timeout is infinite because each call sets its own limit through a token. Otherwise the
        /// shared client's default timeout of 100 seconds would cap every request.
        /// </summary>
        static readonly System.Net.Http.HttpClient s_Client = new System.Net.Http.HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        public async Task<HttpClientResponse> MakeRequestAsync(string method, string url, byte[] body, Dictionary<string, string> headers, int requestTimeout)
        {
            HttpRequestMessage request;
            try
            {
                request = CreateRequest(method, url, body, headers);
            }
            catch (Exception)
            {
                // A bad method, a URL that is not absolute, or a Content-Type that cannot be
                // parsed ends up here as status 0.
                return new HttpClientResponse(null, 0, Array.Empty<byte>());
            }

            using (request)
            using (var timeout = new CancellationTokenSource())
            {
                // requestTimeout is in seconds. For example, 10 cancels after 10 s, and that limit
                // covers both the send and the body read. A value of 0 or less sets no limit.
                if (requestTimeout > 0)
                    timeout.CancelAfter(TimeSpan.FromSeconds(requestTimeout));
                try
                {
                    using (var response = await s_Client.SendAsync(request, timeout.Token).ConfigureAwait(false))
                    {
                        var responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        // Repeated values for one header are joined with ", ". If a name appears
                        // among both the message and content headers, the content header's value
                        // is written last and wins.
                        foreach (var header in response.Headers.Concat(response.Content.Headers))
                            responseHeaders[header.Key] = string.Join(", ", header.Value);
                        var data = await response.Content.ReadAsByteArrayAsync(timeout.Token).ConfigureAwait(false);
                        return new HttpClientResponse(responseHeaders, (long)response.StatusCode, data);
                    }
                }
                catch (Exception)
                {
                    // Refused, unreachable or timed out: no answer.
                    return new HttpClientResponse(null, 0, Array.Empty<byte>());
                }
            }
        }

        static HttpRequestMessage CreateRequest(string method, string url, byte[] body, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(new HttpMethod(method), new Uri(url, UriKind.Absolute));
            if (body != null)
                request.Content = new ByteArrayContent(body);

            if (headers != null)
            {
                foreach (var header in headers)
                {
                    // Content-Type belongs to the content headers. Without a body it is dropped.
                    if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        if (request.Content != null)
                            request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
                        continue;
                    }
                    // The request headers refuse content headers such as Content-Language, so
                    // those go onto the content. They are lost when there is no body.
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            return request;
        }
    }
}
