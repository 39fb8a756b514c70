// Stand-in for the Unity Services SDK facade (Unity.Services.Multiplayer), not the real SDK. The
// game names this namespace in a using directive and calls nothing from it, so it is declared empty.
namespace Unity.Services.Multiplayer
{
}
