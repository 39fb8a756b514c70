/*
 * String identifiers for the supported sign-in providers, kept as compile-time constants so
 * callers compare against one shared value.
 */
namespace Unity.Services.Apis
{
    public static class IdentityProviders
    {
        public const string Apple = "apple.com";

        public const string AppleGameCenter = "apple-game-center";

        public const string CodeLink = "code-link";

        public const string Facebook = "facebook.com";

        public const string Google = "google.com";

        public const string GooglePlayGames = "google-play-games";

        public const string Oculus = "oculus";

        /// <summary>
        /// This is the only value that ends in a hyphen rather than being a complete name.
        /// </summary>
        public const string OpenIDConnect = "oidc-";

        public const string Steam = "steampowered.com";

        public const string UsernamePassword = "usernamepassword";

        public const string Unity = "unity";
    }
}
