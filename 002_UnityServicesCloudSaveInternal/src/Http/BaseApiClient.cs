/*
 * Base for API clients: holds the HTTP client, creating a default one when none is given.
 */
namespace Unity.Services.CloudSave.Internal.Http
{
    abstract class BaseApiClient
    {
        protected readonly IHttpClient HttpClient;

        public BaseApiClient(IHttpClient httpClient)
        {
            HttpClient = httpClient ?? new HttpClient();
        }
    }
}
