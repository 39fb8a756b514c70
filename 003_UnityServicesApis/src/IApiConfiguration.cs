using System.Collections.Generic;

namespace Unity.Services.Apis
{
    /// <summary>
    /// Where and how an API sends its requests. Each *Api keeps one and hands it to the client on
    /// every call, so changing BasePath or AccessToken affects all later requests of that Api.
    /// </summary>
    public interface IApiConfiguration
    {
        /// <summary>
        /// Scheme, host and optional leading path of the service, for example
        /// "http://127.0.0.1:5000" or "https://lobby.services.api.unity.com/v1". The request path
        /// is appended to it.
        /// </summary>
        string BasePath { get; set; }

        /// <summary>
        /// Bearer token sent as the Authorization header; null or empty sends none.
        /// </summary>
        string AccessToken { get; set; }

        /// <summary>
        /// Headers added to every request unless the request already sets the same header.
        /// </summary>
        IDictionary<string, string> DefaultHeaders { get; }

        /// <summary>
        /// Time allowed for one attempt of a request, in milliseconds; 0 or less waits without limit.
        /// </summary>
        int Timeout { get; set; }
    }
}
