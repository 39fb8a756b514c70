/*
 * Declares listing, creating and deleting Friends relationships over IApiAccessor. Listing and
 * creating return Relationship models; deleting returns an untyped ApiOperation.
 */
using System.Collections.Generic;
using System.Threading;
using Unity.Services.Apis;
using Unity.Services.Apis.Friends;

namespace Unity.Services.Apis.Friends
{
    public interface IFriendsRelationshipsApi : IApiAccessor
    {
        /// <summary>
        /// type takes a list of RelationshipType values, so several kinds can be asked for in one
        /// call. Every argument may be omitted.
        /// </summary>
        ApiOperation<List<Relationship>> GetRelationships(int? limit = null, int? offset = null, bool? withPresence = null, bool? withProfile = null, List<RelationshipType> type = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<Relationship> CreateRelationship(bool? withPresence = null, bool? withProfile = null, AddRelationshipRequest addRelationshipRequest = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation DeleteRelationship(string relationshipId, CancellationToken cancellationToken = default(CancellationToken));
    }
}
