/*
 * Declares Friends presence access. SetPresence sends an optional PresenceRequest and GetPresence
 * reads by userId. Both yield a UserPresence.
 */
using System.Threading;
using Unity.Services.Apis;
using Unity.Services.Apis.Friends;

namespace Unity.Services.Apis.Friends
{
    public interface IFriendsPresenceApi : IApiAccessor
    {
        ApiOperation<UserPresence> SetPresence(PresenceRequest presenceRequest = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<UserPresence> GetPresence(string userId, CancellationToken cancellationToken = default(CancellationToken));
    }
}
