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
        static readonly System.Net.Http.HttpClient s_Client = new System.Net.Http.HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        public async Task<HttpClientResponse> MakeRequestAsync(string method, string url, byte[] body, Dictionary<string, string> headers, int requestTimeout)
        {
            HttpRequestMessage request;
            try
            {
                request = CreateRequest(method, url, body, headers);
            }
            catch (Exception e)
            {
                return new HttpClientResponse(null, 0, false, true, Array.Empty<byte>(), "The request could not be built: " + e.Message);
            }

            using (request)
            using (var timeout = new CancellationTokenSource())
            {
                if (requestTimeout > 0)
                    timeout.CancelAfter(TimeSpan.FromSeconds(requestTimeout));
                try
                {
                    using (var response = await s_Client.SendAsync(request, timeout.Token).ConfigureAwait(false))
                    {
                        var responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (var header in response.Headers.Concat(response.Content.Headers))
                            responseHeaders[header.Key] = string.Join(", ", header.Value);
                        var data = await response.Content.ReadAsByteArrayAsync(timeout.Token).ConfigureAwait(false);
                        var isHttpError = !response.IsSuccessStatusCode;
                        return new HttpClientResponse(responseHeaders, (long)response.StatusCode, isHttpError, false, data,
                            isHttpError ? $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}" : null);
                    }
                }
                catch (OperationCanceledException)
                {
                    return new HttpClientResponse(null, 0, false, true, Array.Empty<byte>(), $"Request timeout after {requestTimeout} seconds.");
                }
                catch (Exception e)
                {
                    var message = e.InnerException != null ? e.Message + " " + e.InnerException.Message : e.Message;
                    return new HttpClientResponse(null, 0, false, true, Array.Empty<byte>(), message);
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
                    if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        if (request.Content != null)
                            request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
                        continue;
                    }
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            return request;
        }
    }
}
