using System;
using System.Collections.Generic;

namespace Unity.Services.Apis
{
    /// <summary>
    /// Plain settable configuration. The Apis create one with their public host when given none;
    /// pass your own to reach another host (for example a local server).
    /// </summary>
    public class ApiConfiguration : IApiConfiguration
    {
        /// <summary>Default time for one attempt: 100 seconds.</summary>
        public const int DefaultTimeout = 100000;

        public ApiConfiguration()
        {
            DefaultHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Timeout = DefaultTimeout;
        }

        /// <summary>
        /// Copies <paramref name="basePath"/> and <paramref name="accessToken"/>; headers and
        /// timeout start at their defaults.
        /// </summary>
        public ApiConfiguration(string basePath, string accessToken = null) : this()
        {
            BasePath = basePath;
            AccessToken = accessToken;
        }

        public string BasePath { get; set; }

        public string AccessToken { get; set; }

        public IDictionary<string, string> DefaultHeaders { get; }

        public int Timeout { get; set; }
    }
}
