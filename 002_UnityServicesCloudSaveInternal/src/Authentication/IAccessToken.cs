namespace Unity.Services.Authentication.Internal
{
    /// <summary>
    /// The signed-in player's access token, as the Cloud Save requests read it for their
    /// Authorization header. The authentication service provides it.
    /// </summary>
    public interface IAccessToken
    {
        /// <summary>The current token; null or empty when no player is signed in.</summary>
        string AccessToken { get; }
    }
}
