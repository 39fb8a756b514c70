/*
 * Declares one Friends call that takes only a CancellationToken and yields a NotificationAuth.
 */
using System.Threading;
using Unity.Services.Apis;
using Unity.Services.Apis.Friends;

namespace Unity.Services.Apis.Friends
{
    public interface IFriendsNotificationsApi : IApiAccessor
    {
        ApiOperation<NotificationAuth> GetNotificationsAuth(CancellationToken cancellationToken = default(CancellationToken));
    }
}
