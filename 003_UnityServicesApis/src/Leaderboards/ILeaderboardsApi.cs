/*
 * Declares the Leaderboards reads and writes as one interface over IApiAccessor, and every method
 * takes projectId and leaderboardId first. Archived-version calls add versionId, tier calls add
 * tierId and single-player calls add playerId. includeMetadata, offset, limit and rangeLimit are
 * nullable, so an omitted value stays distinct from false or zero.
 */
using System.Threading;
using Unity.Services.Apis;
using Unity.Services.Apis.Leaderboards;

namespace Unity.Services.Apis.Leaderboards
{
    public interface ILeaderboardsApi : IApiAccessor
    {
        /// <summary>
        /// offset and limit select the slice. Leaving both null leaves paging to the
        /// implementation.
        /// </summary>
        ApiOperation<LeaderboardScoresPage> GetLeaderboardScores(string projectId, string leaderboardId, bool? includeMetadata = null, int? offset = null, int? limit = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<LeaderboardTierScoresPage> GetLeaderboardScoresByTier(string projectId, string leaderboardId, string tierId, bool? includeMetadata = null, int? offset = null, int? limit = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Player ids go in the LeaderboardPlayerIds body, not as path arguments, so one call can
        /// cover many players.
        /// </summary>
        ApiOperation<LeaderboardScoresWithNotFoundPlayerIds> GetLeaderboardScoresByPlayerIds(string projectId, string leaderboardId, bool? includeMetadata = null, LeaderboardPlayerIds leaderboardPlayerIds = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Same lookup as GetLeaderboardScoresByPlayerIds, narrowed to the version named by
        /// versionId.
        /// </summary>
        ApiOperation<LeaderboardVersionScoresByPlayerIds> GetLeaderboardScoresByPlayerIdsArchiveVersion(string projectId, string leaderboardId, string versionId, bool? includeMetadata = null, LeaderboardPlayerIds leaderboardPlayerIds = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Uses rangeLimit in place of offset and limit, so the result is sized around playerId
        /// rather than paged.
        /// </summary>
        ApiOperation<LeaderboardScores> GetLeaderboardScoresPlayerRange(string projectId, string leaderboardId, string playerId, bool? includeMetadata = null, int? rangeLimit = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Version counterpart of GetLeaderboardScoresPlayerRange. versionId comes before playerId.
        /// </summary>
        ApiOperation<LeaderboardVersionRange> GetLeaderboardVersionScoresPlayerRange(string projectId, string leaderboardId, string versionId, string playerId, bool? includeMetadata = null, int? rangeLimit = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// This read and AddLeaderboardPlayerScore both return LeaderboardEntryWithUpdatedTime, so
        /// a write answers in the same shape as a read.
        /// </summary>
        ApiOperation<LeaderboardEntryWithUpdatedTime> GetLeaderboardPlayerScore(string projectId, string leaderboardId, string playerId, bool? includeMetadata = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<LeaderboardEntryWithUpdatedTime> AddLeaderboardPlayerScore(string projectId, string leaderboardId, string playerId, AddLeaderboardScore addLeaderboardScore = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Takes limit but no offset, unlike the score listings.
        /// </summary>
        ApiOperation<LeaderboardVersions> GetLeaderboardVersions(string projectId, string leaderboardId, int? limit = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Paged like GetLeaderboardScores, but against versionId.
        /// </summary>
        ApiOperation<LeaderboardVersionScoresPage> GetLeaderboardVersionScores(string projectId, string leaderboardId, string versionId, bool? includeMetadata = null, int? offset = null, int? limit = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// versionId comes before tierId. Both are strings, so swapping them still compiles but
        /// names a different resource.
        /// </summary>
        ApiOperation<LeaderboardVersionTierScoresPage> GetLeaderboardVersionScoresByTier(string projectId, string leaderboardId, string versionId, string tierId, bool? includeMetadata = null, int? offset = null, int? limit = null, CancellationToken cancellationToken = default(CancellationToken));

        ApiOperation<LeaderboardVersionEntry> GetLeaderboardVersionPlayerScore(string projectId, string leaderboardId, string versionId, string playerId, bool? includeMetadata = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
