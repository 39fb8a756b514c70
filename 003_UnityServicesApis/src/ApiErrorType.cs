/*
 * Categories for classifying how an API call failed, with None meaning no failure.
 */
namespace Unity.Services.Apis
{
    public enum ApiErrorType
    {
        None,
        Canceled,
        InvalidParameters,
        Network,
        Http,
        Deserialization
    }
}
