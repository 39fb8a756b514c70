using System.Collections.Generic;

namespace Unity.Services.CloudSave.Internal
{
    /// <summary>
    /// Per-operation settings for Cloud Save requests: the base path, the time limit and extra
    /// headers. A request's ConstructHeaders lets these Headers override the ones it builds.
    /// </summary>
    internal class Configuration
    {
        /// <summary>All members are optional; unset ones fall back to the caller's defaults.</summary>
        public Configuration(string basePath = null, int? requestTimeout = null, IDictionary<string, string> headers = null)
        {
            BasePath = basePath;
            RequestTimeout = requestTimeout;
            Headers = headers != null ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
        }

        /// <summary>Scheme and host of the service, for example "http://127.0.0.1:5000".</summary>
        public string BasePath { get; set; }

        /// <summary>Time limit of a request in seconds.</summary>
        public int? RequestTimeout { get; set; }

        /// <summary>Headers added to (or replacing) the request's own headers.</summary>
        public IDictionary<string, string> Headers { get; set; }

        /// <summary>
        /// <paramref name="a"/>'s values where set, else <paramref name="b"/>'s; headers of both,
        /// <paramref name="a"/>'s winning.
        /// </summary>
        public static Configuration MergeConfigurations(Configuration a, Configuration b)
        {
            if (a == null)
                return b;
            if (b == null)
                return a;
            var headers = new Dictionary<string, string>(b.Headers ?? new Dictionary<string, string>());
            if (a.Headers != null)
            {
                foreach (var header in a.Headers)
                    headers[header.Key] = header.Value;
            }
            return new Configuration(a.BasePath ?? b.BasePath, a.RequestTimeout ?? b.RequestTimeout, headers);
        }
    }
}
