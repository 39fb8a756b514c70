/*
 * Declares one Friends call that sends an optional MessageRequest and returns an untyped
 * ApiOperation.
 */
using System.Threading;
using Unity.Services.Apis;
using Unity.Services.Apis.Friends;

namespace Unity.Services.Apis.Friends
{
    public interface IFriendsMessagingApi : IApiAccessor
    {
        ApiOperation Message(MessageRequest messageRequest = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
