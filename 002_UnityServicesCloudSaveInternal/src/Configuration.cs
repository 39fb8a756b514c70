using System.Collections.Generic;

namespace Unity.Services.CloudSave.Internal
{
    /// <summary>
    /// Per-operation settings for Cloud Save requests: extra headers. A request's ConstructHeaders
    /// lets these Headers override the ones it builds.
    /// </summary>
    internal class Configuration
    {
        /// <summary>Headers added to (or replacing) the request's own headers.</summary>
        public IDictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();
    }
}
