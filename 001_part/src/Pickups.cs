// Namespace named by a using directive; the game's types live in the global namespace.
namespace Pickups
{
}
