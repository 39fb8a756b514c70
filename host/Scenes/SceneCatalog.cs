// Host scenes: the build's scene list. One builder per scene name the game loads (Home,
// ArcadeBattleScene) and per scene the host starts directly; the engine stand-in runs a builder,
// inside Engine.Batch, when SceneManager loads that name.
using UnityEngine.StandIn;

namespace Host.Scenes
{
    public static class SceneCatalog
    {
        public static void RegisterAll()
        {
            SceneRegistry.Register(HomeScene.Name, HomeScene.Build);
            SceneRegistry.Register(ArcadeBattleScene.Name, ArcadeBattleScene.Build);
            SceneRegistry.Register(LobbyScene.Name, LobbyScene.Build);
            SceneRegistry.Register(DemoFlightScene.Name, DemoFlightScene.Build);
            SceneRegistry.Register(MatchScene.Name, MatchScene.Build);
            SceneRegistry.Register(BossArenaScene.Name, BossArenaScene.Build);
            HarnessScenes.RegisterAll();
        }
    }
}
