/*
 * Drives the Home scene the way a player would, with clicks, input taps and frame steps. It then
 * reads labels, card lists and stat handlers to check plane selection, hangar locks and mod swaps,
 * and armory weapon cards. xUnit builds a new instance for each fact, so every test gets its own
 * JobScene and test server. SelectionCache's static plane choice is cleared on both sides of each
 * test so that no pick leaks between tests. The last three facts skip the scene: they build
 * PlaneStatsHandler objects directly and call the score utility and ApplyMods on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using Host.Content;
using Host.Scenes;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Jobs
{
    // Inside Game.Tests the name Engine is a test folder's namespace; this is the stand-in driver.
    using Engine = UnityEngine.StandIn.Engine;
    using static JobScene;

    /// <summary>
    /// Jobs G1 (plane selection, abilities, banner tabs), G2 (hangar and mods) and G3 (armory) in
    /// the Home scene, and the rules they rest on (stat scores, mods on stats). The scene's profile
    /// comes from the server stand-in started here (UGS_BASE_URL) for a new player.
    /// </summary>
    [Collection("Engine")]
    public class HomeMenuTests : IDisposable
    {
        private readonly JobScene scene = JobScene.Online("home-test-", "home-project");

        /// <summary>
        /// SelectedPlaneData is static. The selection test leaves BRN-77 in it, so it is cleared
        /// before each test and again in Dispose.
        /// </summary>
        public HomeMenuTests() => SelectionCache.SelectedPlaneData = null;

        public void Dispose()
        {
            scene.Dispose();
            SelectionCache.SelectedPlaneData = null;
        }

        private static void LoadHome() => Load(HomeScene.Name);

        private static void Run(float seconds)
        {
            // Frame time accumulates until it reaches the requested seconds. Any positive value
            // therefore steps at least one frame, and Run(0) steps none.
            for (float t = 0f; t < seconds; t += Engine.FrameTime) Engine.Step();
        }

        /// <summary>
        /// Pages and panels count as shown only when UIDriver.Find returns an object for the name.
        /// </summary>
        private static bool Shows(string name) => UIDriver.Find(name) != null;

        /// <summary>The cards under a scroll's content, in order, as "Card(Clone)[i]" names reach them.</summary>
        private static List<T> Cards<T>(string scroll) where T : Component
        {
            // Only active children are kept, so hidden cards under the content are not counted. A
            // child without a T component adds a null entry.
            Transform content = UIDriver.Find(scroll + "/Viewport/Content").transform;
            var cards = new List<T>();
            for (int i = 0; i < content.childCount; i++)
                if (content.GetChild(i).gameObject.activeSelf) cards.Add(content.GetChild(i).GetComponent<T>());
            return cards;
        }

        [Fact]
        public void G1_CyclingAndThumbnailsShowThePlane_SelectKeepsIt_UnplayablePlaneShowsUnderDevelopment()
        {
            LoadHome();
            Run(0.2f);
            Click("Planes Button");
            Run(0.2f);
            Assert.Equal("VXN-09", Text("Selection View/Codename Text"));
            // The Top Speed bar is top speed over the 60 maximum of the range: 44/60 ≈ 0.733 for
            // VXN-09, compared to three decimals.
            Assert.Equal(44f / 60f, UIDriver.Find("Top Speed/Fill").GetComponent<UnityEngine.UI.Image>().fillAmount, 3);

            Tap("PlaneSelection/CycleRight");
            // A full second of frames passes before the labels are read, against 0.2 s after the
            // other clicks in this test.
            Run(1f);
            Assert.Equal("BRN-77", Text("Selection View/Codename Text"));
            Assert.Equal("Brimstone", Text("Selection View/Name Text"));
            Assert.Equal(46f / 60f, UIDriver.Find("Top Speed/Fill").GetComponent<UnityEngine.UI.Image>().fillAmount, 3);
            Assert.Equal("Select", Text("Select Button/Text"));

            Click("Select Button");
            // The static cache is read right after the click, before any frame, so selecting
            // writes it at once.
            Assert.Equal("BRN-77", SelectionCache.SelectedPlaneData.codename);
            Run(0.2f);
            Click("Planes Button");
            Run(0.2f);
            // Reopening the view on the chosen plane shows "Selected" in place of "Select".
            Assert.Equal("Selected", Text("Select Button/Text"));

            // A plane past the playable count: its thumbnail shows it, but it can't be selected.
            Click("Thumbnail SRX-3");
            Assert.Equal("SRX-3", Text("Selection View/Codename Text"));
            Assert.True(Shows("Under Development"));
            Assert.False(Shows("Select Button"));
            Tap("PlaneSelection/Select");
            // The select action on an unplayable plane leaves the earlier choice, BRN-77, in the
            // cache.
            Assert.Equal("BRN-77", SelectionCache.SelectedPlaneData.codename);

            Click("Skill 2 Tile");
            Assert.Equal("Slipstream Warp", Text("Ability Details/Ability Name"));

            Click("Hangar Tab");
            Assert.True(Shows("Hangar Page") && !Shows("Launch Page"));
            Tap("UI/NavRight");
            // NavRight moves from the Hangar page to the Loadouts page.
            Assert.True(Shows("Loadouts Page") && !Shows("Hangar Page"));
        }

        [Fact]
        public void G2_HangarLocksPlanesNotOwned_ConfirmingAModChangesThePlanesStats()
        {
            LoadHome();
            // Frames are stepped until the profile from the test server arrives, so OwnedPlanes
            // reflects a new player: only VXN-09.
            Assert.True(StepUntil(ProfileLoaded), "the profile never loaded");
            Assert.Equal(new[] { "VXN-09" }, ProfileManager.Instance.OwnedPlanes);
            Click("Hangar Tab");
            Engine.Step();

            List<PlaneScrollImage> cards = Cards<PlaneScrollImage>("Plane Cards");
            // Both sides are sorted, so the test checks one card per catalogue plane but not the
            // cards' order.
            Assert.Equal(PlaneContent.Planes.Select(p => p.codename).OrderBy(c => c), cards.Select(c => c.GetCodename()).OrderBy(c => c));
            foreach (PlaneScrollImage card in cards)
                Assert.Equal(card.GetCodename() != "VXN-09", card.transform.Find("Lock").gameObject.activeSelf);

            // A locked plane can be looked at, not put in a loadout.
            Click($"Plane Card(Clone)[{cards.FindIndex(c => c.GetCodename() == "BRN-77")}]");
            Assert.Equal("BRN-77", Text("Plane Info/Codename Text"));
            Click("Save Plane To Loadout");
            // Saving a locked plane opens no loadout panel.
            Assert.False(Shows("Loadout Panel"));

            Click($"Plane Card(Clone)[{cards.FindIndex(c => c.GetCodename() == "VXN-09")}]");
            Engine.Step();
            // Single picks the one active handler named VXN-09 and throws if there are none or
            // several.
            PlaneStatsHandler stats = UnityEngine.Object.FindObjectsByType<PlaneStatsHandler>(FindObjectsSortMode.InstanceID)
                .Single(s => s.name == "VXN-09" && s.gameObject.activeInHierarchy);
            Assert.Equal("Afterburner Kit", stats.engineMod.modName);
            Assert.Equal("35.2", Text("Plane Stats/Acceleration/Value")); // 32 * (1 + 0.1)

            Click("Engine Mod");
            Click("Engine Mod/Edit Button");
            List<ModDisplay> inventory = Cards<ModDisplay>("Mod List");
            Assert.Equal(new[] { "Ion Drive", "Torque Coil" }, inventory.Select(m => m.CurrentMod.modName).OrderBy(n => n));
            Click($"Inventory Mod(Clone)[{inventory.FindIndex(m => m.CurrentMod.modName == "Ion Drive")}]");
            Click("Confirm Mod Button");

            // Ion Drive replaces Afterburner Kit. Acceleration falls back to its base of 32, and
            // recharge becomes 8 × 1.2 = 9.6, shown as "9.6".
            Assert.Equal("Ion Drive", stats.engineMod.modName);
            Assert.Equal("Ion Drive", Text("Engine Mod/Name"));
            Assert.Equal(32f, stats.acceleration, 3);
            Assert.Equal(8f * 1.2f, stats.resonanceRecharge, 3);
            Assert.Equal("32", Text("Plane Stats/Acceleration/Value"));
            Assert.Equal("9.6", Text("Plane Stats/Boost Charge/Value"));
            // Confirming closes both the selection panel and the confirmation panel.
            Assert.False(Shows("Mod Selection Panel") || Shows("Mod Confirmation Panel"));
        }

        [Fact]
        public void G2_TheHostsEarliestClickMeetsTheLoadedProfile()
        {
            // The whole run goes through the host's command line. Exit code 0 is required, and the
            // Hangar Tab is clicked at 0.05 s into a 0.1 s run.
            Assert.Equal(0, SceneHost.Run(new[] { HomeScene.Name, "--seconds", "0.1", "--click", "0.05:Hangar Tab" }));

            List<PlaneScrollImage> cards = Cards<PlaneScrollImage>("Plane Cards");
            Assert.Equal(PlaneContent.Planes.Count, cards.Count);
            Assert.Equal(new[] { "VXN-09" }, cards.Where(c => !c.transform.Find("Lock").gameObject.activeSelf).Select(c => c.GetCodename()));
        }

        [Fact]
        public void G2_WithTheServicesUnreachableTheRunEndsWithTheDefaultProfile()
        {
            // Disposing the server first leaves the services unreachable. The run goes on a task
            // with a 60 s wait, so a hang fails the test instead of blocking it.
            scene.Server.Dispose();
            var run = System.Threading.Tasks.Task.Run(() => SceneHost.Run(new[] { HomeScene.Name, "--seconds", "0.1", "--click", "0.05:Hangar Tab" }));

            Assert.True(run.Wait(TimeSpan.FromSeconds(60)), "the run never ended");
            // With no server the profile still ends owning only VXN-09, and the hangar unlocks
            // just that card.
            Assert.Equal(new[] { "VXN-09" }, ProfileManager.Instance.OwnedPlanes);
            Assert.Equal(new[] { "VXN-09" }, Cards<PlaneScrollImage>("Plane Cards").Where(c => !c.transform.Find("Lock").gameObject.activeSelf).Select(c => c.GetCodename()));
        }

        [Fact]
        public void G3_ArmoryHasOneCardPerCatalogueWeapon_ClickingOneShowsItsStats()
        {
            LoadHome();
            Assert.True(StepUntil(ProfileLoaded), "the game's start never finished");
            Click("Armory Tab");

            List<WeaponScrollImage> cards = Cards<WeaponScrollImage>("Weapon Cards");
            // The lists are compared sorted by model name, so each catalogue weapon has one card,
            // in any order.
            Assert.Equal(WeaponContent.Weapons.Select(w => w.modelName).OrderBy(n => n), cards.Select(c => c.GetCodename()).OrderBy(n => n));

            Click($"Weapon Card(Clone)[{cards.FindIndex(c => c.GetCodename() == "PLX-2")}]");
            Assert.Equal("Plasma Lance", Text("Weapon Display/Weapon Name"));
            Assert.Equal("Pure Energy", Text("Ammo Class/Value"));
            Assert.Equal("40", Text("Max Heat/Value"));

            // A weapon that can't overheat hides the heat rows.
            Click($"Weapon Card(Clone)[{cards.FindIndex(c => c.GetCodename() == "SG-12")}]");
            Assert.Equal("Flak Scatter", Text("Weapon Display/Weapon Name"));
            Assert.Equal("8", Text("Magazine/Value"));
            // SG-12 shows a magazine of 8, and its Max Heat value row is absent.
            Assert.False(Shows("Max Heat/Value"));
        }

        private static PlaneStatsHandler StatsOf(PlaneData data)
        {
            // The handler sits on a bare GameObject outside any loaded scene. planeData may be
            // null when the test sets the needed fields itself.
            var stats = new GameObject("Plane").AddComponent<PlaneStatsHandler>();
            stats.planeData = data;
            return stats;
        }

        [Fact]
        public void StatScores_AreWeightedPercentsOfTheirRanges_ClampedAndInvertedWhereTheyCountAgainst()
        {
            var range = new MinMaxFloat(0f, 10f);
            PlaneStatsHandler stats = StatsOf(null);

            stats.speed = new MinMaxFloat(0f, 45f);
            // 45 in a 0–60 range scores 75. 90 would be 150 and is clamped to 100.
            Assert.Equal(75f, PlaneStatScoreUtility.CalculateTopSpeed(stats, new MinMaxFloat(0f, 60f)));
            stats.speed = new MinMaxFloat(0f, 90f);
            Assert.Equal(100f, PlaneStatScoreUtility.CalculateTopSpeed(stats, new MinMaxFloat(0f, 60f)));

            // Acceleration weighs 0.7, deceleration 0.2, the limit 0.1.
            stats.acceleration = 10f; stats.deceleration = 0f; stats.accelerationLimit = 5f;
            // Worked example: acceleration 10 of 10 gives 100% × 0.7 = 70. Deceleration 0 adds 0.
            // The limit 5 of 10 gives 50% × 0.1 = 5. The total is 75.
            Assert.Equal(75f, PlaneStatScoreUtility.CalculateAcceleration(stats, range, range, range));

            // Handling: inertia counts for, axis acceleration, lateral force, quick turn and barrel roll against.
            stats.rollInertia = stats.pitchInertia = stats.yawInertia = 10f;
            stats.rollAccel = stats.pitchAccel = stats.yawAccel = 10f;
            stats.autoLevelSpeed = 0f; stats.lateralForceMultiplier = 0f; stats.quickTurnMultiplier = 0f; stats.barrelRollSpeed = 0f;
            // Inertia at the top of its range scores fully, while axis acceleration at the top
            // scores nothing because it counts against. Lateral force, quick turn and barrel roll
            // at zero score fully for the same reason. The sum is 80.
            Assert.Equal(55f + 15f + 5f + 5f, PlaneStatScoreUtility.CalculateHandling(stats, range, range, range, range, range, range));

            // Resonance: recharge, boost multiplier and barrel roll for; drain, delay and transition against.
            stats.resonanceRecharge = 10f; stats.resonanceDrain = 10f; stats.resonanceRechargeDelay = 0f;
            stats.resonanceTransitionDuration = 0f; stats.resonanceSpeedMultiplier = 5f; stats.barrelRollSpeed = 10f;
            // Drain at the top scores nothing, while delay and transition at zero score fully. The
            // speed multiplier at 5 earns half its weight. The total of 62.5 is compared to three
            // decimals.
            Assert.Equal(15f + 10f + 5f + 22.5f + 10f, PlaneStatScoreUtility.CalculateResonance(stats, range, range, range, range, range, range), 3);
        }

        [Fact]
        public void Mods_AddTheirBonusesOverTheBaseStats_ReapplyingDoesNotCompound_RemovingRestores()
        {
            var data = ScriptableObject.CreateInstance<PlaneData>();
            data.speed = new MinMaxFloat(20f, 40f);
            data.acceleration = 40f;
            data.resonanceRechargeRate = 8f;
            data.rollInertia = 2f;
            data.baseWeight = 70;
            data.baseStorageCapacity = 5;

            // Builds a mod allowed in one slot only, with its bonuses set by the callback.
            PlaneMod Mod(PlaneModSlotType slot, int weight, Action<PlaneMod> set)
            {
                var mod = ScriptableObject.CreateInstance<PlaneMod>();
                mod.allowedSlots = new[] { slot };
                mod.weight = weight;
                set(mod);
                return mod;
            }

            PlaneStatsHandler stats = StatsOf(data);
            int storageEvents = 0;
            // Counts storage-change events so the test can tell how many times ApplyMods raised
            // one.
            stats.OnBaseStorageChanged += _ => storageEvents++;
            stats.engineMod = Mod(PlaneModSlotType.Engine, 6, m => { m.accelerationBonus = 0.1f; m.resonanceRechargeBonus = 0.25f; m.flatResonanceRechargeBonus = 1; });
            stats.frameMod = Mod(PlaneModSlotType.Frame, -8, m => { m.accelerationBonus = 0.1f; m.weightBonus = -0.1f; m.rollInertiaBonus = -0.5f; });
            stats.storageMod = Mod(PlaneModSlotType.Storage, 3, m => { m.storageBonus = 0.2f; m.flatStorageBonus = 2; });

            // Applying twice gives the same values. ApplyMods therefore starts from the plane data
            // each time, not from the already modded stats.
            for (int pass = 0; pass < 2; pass++)
            {
                stats.ApplyMods();
                Assert.Equal(48f, stats.acceleration, 3);            // 40 * (1 + 0.1 + 0.1): percents add up
                Assert.Equal(11f, stats.resonanceRecharge, 3);       // 8 * 1.25 + 1
                Assert.Equal(1f, stats.rollInertia, 3);
                Assert.Equal(8, stats.baseStorage);                  // round(5 * 1.2) + 2
                Assert.Equal(64, stats.currentWeight);               // 70 * 0.9 + (6 - 8 + 3)
                // None of the mods has a speed bonus, so currentSpeed equals the data's 20–40
                // range.
                Assert.Equal(new MinMaxFloat(20f, 40f), stats.currentSpeed);
            }
            // The event fired once per ApplyMods call, even though baseStorage stayed at 8 on the
            // second pass.
            Assert.Equal(2, storageEvents);

            stats.engineMod = null;
            stats.ApplyMods();
            // Without the engine mod only the frame's 10% is left: 40 × 1.1 = 44. Recharge returns
            // to 8, and weight is 70 × 0.9 + (−8 + 3) = 58.
            Assert.Equal(44f, stats.acceleration, 3);
            Assert.Equal(8f, stats.resonanceRecharge, 3);
            Assert.Equal(58, stats.currentWeight);
        }
    }
}
