using System;
using System.Collections.Generic;

namespace Unity.Services.Apis
{
    /// <summary>
    /// Everything an Api method puts into one request besides the verb and the path template:
    /// values for the template's {name} placeholders, query parameters, headers and the body.
    /// </summary>
    public class ApiRequestOptions
    {
        public ApiRequestOptions()
        {
            PathParameters = new Dictionary<string, string>();
            QueryParameters = new Multimap<string, string>();
            HeaderParameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>Values for the {name} placeholders of the path; they are URL-escaped when filled in.</summary>
        public Dictionary<string, string> PathParameters { get; set; }

        /// <summary>Query parameters in order; a name may carry several values.</summary>
        public Multimap<string, string> QueryParameters { get; set; }

        /// <summary>Request headers, Content-Type included. Names compare without case.</summary>
        public Dictionary<string, string> HeaderParameters { get; set; }

        /// <summary>The body: a byte array is sent as it is, a string under a non-JSON Content-Type as its text, anything else as JSON.</summary>
        public object Data { get; set; }

        /// <summary>Name of the calling operation, for example "LobbyApi.CreateLobby"; copied to the response.</summary>
        public string Operation { get; set; }
    }
}
