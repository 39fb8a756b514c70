using System.Threading;

namespace Unity.Services.Apis.CloudCode
{
    /// <summary>
    /// The argument bodies default to null. The subscription token calls take only projectId, so
    /// neither a player nor any other target is among their parameters.
    /// </summary>
    public interface ICloudCodeApi : IApiAccessor
    {
        /// <summary>
        /// Calls a function defined in a Cloud Code module.
        /// </summary>
        ApiOperation<RunModuleResponse> RunModule (string projectId, string moduleName, string functionName, RunModuleArguments runModuleArguments = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Calls a Cloud Code script.
        /// </summary>
        ApiOperation<RunScriptResponse> RunScript (string projectId, string scriptName, RunScriptArguments runScriptArguments = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Request a subscription token for the provided player
        /// </summary>
        ApiOperation<SubscriptionTokenResponse> SubscriptionTokenPlayer (string projectId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Request a subscription token for the provided project
        /// </summary>
        ApiOperation<SubscriptionTokenResponse> SubscriptionTokenProject (string projectId, CancellationToken cancellationToken = default(CancellationToken));
    }
}
