/*
 * Declares the player authentication calls as one interface over IApiAccessor. Every sign-up and
 * sign-in variant returns AuthenticationResponse, whether it carries an anonymous request, an
 * external or session token, a username and password, a code or a custom id. Linking, unlinking,
 * password update and player calls take an optional authorization string, and most calls take an
 * optional unityEnvironment. Parameter order varies, so idProvider or playerId can precede
 * projectId.
 */
using System.Threading;
using Unity.Services.Apis;
using Unity.Services.Apis.PlayerAuthentication;

namespace Unity.Services.Apis.PlayerAuthentication
{
    public interface IPlayerAuthenticationApi : IApiAccessor
    {
        /// <summary>
        /// Only projectId is required; the request body may be left null.
        /// </summary>
        ApiOperation<AuthenticationResponse> SignUpAnonymously(string projectId, string unityEnvironment = null, SignUpAnonymouslyRequest signUpAnonymouslyRequest = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// idProvider comes before projectId, as in LinkExternalId and UnlinkExternalId. Both are
        /// strings, so swapping them still compiles.
        /// </summary>
        ApiOperation<AuthenticationResponse> SignInWithExternalToken(string idProvider, string projectId, SignInWithExternalTokenRequest signInWithExternalTokenRequest, string unityEnvironment = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<AuthenticationResponse> SignInWithSessionToken(string projectId, SignInWithSessionTokenRequest signInWithSessionTokenRequest, string unityEnvironment = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Link and unlink take authorization instead of unityEnvironment.
        /// </summary>
        ApiOperation<LinkExternalIdResponse> LinkExternalId(string idProvider, string projectId, LinkExternalIdRequest linkExternalIdRequest, string authorization = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<UnlinkExternalIdResponse> UnlinkExternalId(string idProvider, string projectId, UnlinkExternalIdRequest unlinkExternalIdRequest, string authorization = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Sign-up accepts both unityEnvironment and authorization, while
        /// SignInWithUsernamePassword accepts only unityEnvironment. Both send a
        /// UsernamePasswordRequest.
        /// </summary>
        ApiOperation<AuthenticationResponse> SignUpWithUsernamePassword(string projectId, UsernamePasswordRequest usernamePasswordRequest, string unityEnvironment = null, string authorization = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<AuthenticationResponse> SignInWithUsernamePassword(string projectId, UsernamePasswordRequest usernamePasswordRequest, string unityEnvironment = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns an AuthenticationResponse like the sign-in calls, not an untyped result.
        /// </summary>
        ApiOperation<AuthenticationResponse> UsernamePasswordUpdatePassword(string projectId, UsernamePasswordPasswordUpdateRequest usernamePasswordPasswordUpdateRequest, string authorization = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<GenerateCodeResponse> GenerateCode(string projectId, string unityEnvironment = null, GenerateCodeRequest generateCodeRequest = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The only code-link call that needs codeLinkSessionId, placed between projectId and the
        /// body.
        /// </summary>
        ApiOperation<AuthenticationResponse> SignInWithCode(string projectId, string codeLinkSessionId, SignInWithCodeRequest signInWithCodeRequest, string unityEnvironment = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<CodeLinkInfoResponse> GetCodeInfo(string projectId, CodeLinkInfoRequest codeLinkInfoRequest, string unityEnvironment = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns no typed result. Unlike the other code-link calls, it takes authorization.
        /// </summary>
        ApiOperation CodeConfirmation(string projectId, string unityEnvironment = null, string authorization = null, CodeLinkConfirmationRequest codeLinkConfirmationRequest = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<AuthenticationResponse> SignInWithCustomID(string projectId, CustomIDRequest customIDRequest, string unityEnvironment = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// playerId precedes projectId here, in DeletePlayer and in ReadNotifications. Both are
        /// strings, so the compiler does not check the order.
        /// </summary>
        ApiOperation<PlayerResponse> GetPlayer(string playerId, string projectId, string authorization = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation DeletePlayer(string playerId, string projectId, string authorization = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<ReadNotificationsResponse> ReadNotifications(string playerId, string projectId, string authorization = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The only call with no project or player argument.
        /// </summary>
        ApiOperation<JSONWebKeySet> GetJSONWebKeySet(CancellationToken cancellationToken = default(CancellationToken));
    }
}
