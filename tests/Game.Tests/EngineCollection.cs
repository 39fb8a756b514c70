using Xunit;

namespace Game.Tests
{
    // The engine stand-in is one static world, and GAME_DATA_DIR and the services' variables are
    // process-wide: the tests that use them run one at a time.
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection { }
}
