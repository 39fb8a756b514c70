// Namespace holder: LeaderboardsApi names Unity.Services.Apis.Leaderboards.Model in a using
// directive. The Leaderboards models are declared in Unity.Services.Apis.Leaderboards (the
// models refer to each other there), so this namespace has no types of its own.
namespace Unity.Services.Apis.Leaderboards.Model
{
}
