using System;
using System.IO;
using Host.Content;
using Host.Scenes;
using TMPro;
using Unity.Services.Authentication;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Jobs
{
    // Inside Game.Tests the name Engine is a test folder's namespace; this is the stand-in driver.
    using Engine = UnityEngine.StandIn.Engine;

    /// <summary>
    /// Job G6: the settings panel of the Home scene (audio, controls, graphics, UI margin), saved
    /// to PlayerPrefs on Apply and applied to the mixer, camera, URP asset, volume and mobile input;
    /// and the rules it rests on (preset table, volume in dB, the Custom preset).
    /// </summary>
    [Collection("Engine")]
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// An online scene with a fixed player id. Its DataDir is the folder that RestartHome
        /// copies.
        /// </summary>
        private readonly JobScene scene = JobScene.Online("settings-test-", "settings-project", playerId: "settings-pilot");

        private string dataDir => scene.DataDir;

        /// <summary>
        /// A sibling path built from the data folder's name, for example "&lt;dataDir&gt;-restart".
        /// It is deleted here in Dispose, not by the scene.
        /// </summary>
        private string restartDir => dataDir + "-restart";

        public void Dispose()
        {
            // The scene is disposed first; then the restart copy, which exists only if a test
            // called RestartHome, is deleted recursively.
            scene.Dispose();
            if (Directory.Exists(restartDir)) Directory.Delete(restartDir, true);
        }

        private static void StartHome()
        {
            JobScene.Load(HomeScene.Name);
            // One frame is stepped after loading, so the scene has run once before a test looks up
            // its controls.
            Engine.Step();
        }

        /// <summary>The host starts anew over a copy of the data folder, so only what was written to disk is read back.</summary>
        private void RestartHome()
        {
            // The old engine and sign-in are cleared before anything else, so the next start does
            // not reuse live state.
            Engine.Reset();
            AuthenticationService.Instance.SignOut();
            Directory.CreateDirectory(restartDir);
            // Only top-level files are copied. Overwriting is allowed, so a second restart in the
            // same test refreshes the copy.
            foreach (string file in Directory.GetFiles(dataDir))
                File.Copy(file, Path.Combine(restartDir, Path.GetFileName(file)), true);
            // This is set before StartHome so that the new start reads the copied folder rather
            // than the original.
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", restartDir);
            StartHome();
        }

        private static void Click(string name)
        {
            JobScene.Click(name);
            // Each click steps a frame so its effect is in place before the next action or
            // assertion.
            Engine.Step();
        }

        private static void Set(string name, object value)
        {
            // SetValue reports false when no control accepted the value, and Set fails the test in
            // that case. Where a refusal is the expected result, the test calls SetValue directly
            // instead.
            Assert.True(UIDriver.SetValue(name, value), "no control took the value on " + name);
            Engine.Step();
        }

        private static T Control<T>(string name) where T : Component => UIDriver.Find(name).GetComponent<T>();

        private static float Mixer(string parameter)
        {
            // Reads the mixer parameter in dB. The test fails when the mixer reports no value for
            // that name.
            Assert.True(AudioContent.Mixer.GetFloat(parameter, out float db), parameter + " was never set");
            return db;
        }

        /// <summary>
        /// Looked up again on every use from a Volume found in the loaded scene, so it reflects the
        /// scene after a restart.
        /// </summary>
        private static VolumeProfile Profile => UnityEngine.Object.FindAnyObjectByType<Volume>().profile;

        private static bool Active<T>() where T : VolumeComponent
        {
            // Fails the test when the profile has no component of that type; otherwise returns
            // whether the component is switched on.
            Assert.True(Profile.TryGet(out T component));
            return component.active;
        }

        // ---- G6 -----------------------------------------------------------------------------

        [Fact]
        public void ApplyLandsInPlayerPrefsAndTheGameAndASecondStartBeginsWithIt()
        {
            StartHome();
            Click("Open Settings Button");
            Set("Master Volume Slider", 50);
            Set("SFX Volume Slider", 0);
            Click("Controls Tab");
            Set("Use Gyro Toggle", true);
            Set("Invert Y Axis Toggle", true);
            Set("Stick Sensitivity Slider", 0.3f);
            Click("Advanced Tab");
            Set("Anti Aliasing Dropdown", (int)AntiAliasingModeSetting.Msaa4x);
            Set("Render Scale Slider", 1.1f);
            Click("Graphics Tab");
            Set("Graphics Preset Dropdown", (int)GraphicsPreset.High);
            // A single Apply commits the changes made on every tab.
            Click("Apply Settings Button");

            // Apply closes the panel, so the panel can no longer be found by name.
            Assert.Null(UIDriver.Find("Settings Panel"));
            Assert.Equal((int)GraphicsPreset.High, PlayerPrefs.GetInt(PlayerPrefsKeys.PrefGraphicsPreset));
            Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKeys.PrefInvertYAxis));
            Assert.Equal(0.3f, PlayerPrefs.GetFloat(PlayerPrefsKeys.PrefStickSensitivity), 3);
            Assert.Equal(-6.02f, Mixer("MasterVolume"), 2);
            // A slider at 0 is expected to give -80 dB, a floor rather than negative infinity.
            Assert.Equal(-80f, Mixer("SFXVolume"), 2);
            // Music was never touched, so it stays at 0 dB.
            Assert.Equal(0f, Mixer("MusicVolume"), 2);
            Assert.True(UnityEngine.Object.FindAnyObjectByType<MobileInputHandler>().UseGyro);
            // Msaa4x shows up as a sample count of 4 on the URP asset.
            Assert.Equal(4, UniversalRenderPipeline.asset.msaaSampleCount);
            Assert.Equal(1.1f, UniversalRenderPipeline.asset.renderScale, 3);
            Assert.True(Active<FilmGrain>());       // High has film grain, no lens distortion
            Assert.False(Active<LensDistortion>());

            // Changes closed without Apply are dropped.
            Click("Open Settings Button");
            Click("Graphics Tab");
            Set("HDR Toggle", false);
            Set("Graphics Preset Dropdown", (int)GraphicsPreset.NoPostProcessing);
            // Closing discards the HDR and preset changes made since Apply. The next three asserts
            // check that PlayerPrefs, the camera and the volume still hold the applied High state.
            Click("Close Settings Button");
            Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsKeys.PrefHdr));
            Assert.True(Camera.main.allowHDR);
            Assert.True(Active<FilmGrain>());

            // From here on, the values come only from the copied data folder.
            RestartHome();

            Assert.Equal(-6.02f, Mixer("MasterVolume"), 2);
            Assert.True(UnityEngine.Object.FindAnyObjectByType<MobileInputHandler>().UseGyro);
            Assert.Equal(4, UniversalRenderPipeline.asset.msaaSampleCount);
            Assert.True(Active<FilmGrain>());
            Click("Open Settings Button");
            // The reopened panel shows the saved values rather than defaults.
            Assert.Equal(50f, Control<Slider>("Master Volume Slider").value);
            Click("Graphics Tab");
            Assert.Equal((int)GraphicsPreset.High, Control<TMP_Dropdown>("Graphics Preset Dropdown").value);
            Assert.True(Control<Toggle>("HDR Toggle").isOn);
            Click("Advanced Tab");
            Assert.Equal((int)AntiAliasingModeSetting.Msaa4x, Control<TMP_Dropdown>("Anti Aliasing Dropdown").value);
            // The label shows two decimals, so 1.1 reads "1.10".
            Assert.Equal("1.10", Control<TMP_Text>("Render Scale/Value").text);
        }

        // ---- rules ----------------------------------------------------------------------------

        [Fact]
        public void EachPresetResolvesToItsOwnTiersAndCustomToTheDefaults()
        {
            // Resolve is a pure table lookup, so no scene or engine frame is needed.
            var none = GraphicsPresetTable.Resolve(GraphicsPreset.NoPostProcessing);
            var low = GraphicsPresetTable.Resolve(GraphicsPreset.Low);
            var medium = GraphicsPresetTable.Resolve(GraphicsPreset.Medium);
            var high = GraphicsPresetTable.Resolve(GraphicsPreset.High);
            var veryHigh = GraphicsPresetTable.Resolve(GraphicsPreset.VeryHigh);
            var custom = GraphicsPresetTable.Resolve(GraphicsPreset.Custom);

            Assert.Equal(
                new[] { GraphicsPreset.NoPostProcessing, GraphicsPreset.Low, GraphicsPreset.Medium, GraphicsPreset.High, GraphicsPreset.VeryHigh, GraphicsPreset.Custom },
                new[] { none.Preset, low.Preset, medium.Preset, high.Preset, veryHigh.Preset, custom.Preset });
            Assert.Equal(new[] { BloomTier.None, BloomTier.Low, BloomTier.Medium, BloomTier.High, BloomTier.High },
                new[] { none.BloomTier, low.BloomTier, medium.BloomTier, high.BloomTier, veryHigh.BloomTier });
            Assert.Equal(new[] { CloudTier.Off, CloudTier.Low, CloudTier.Medium, CloudTier.High, CloudTier.High },
                new[] { none.CloudTier, low.CloudTier, medium.CloudTier, high.CloudTier, veryHigh.CloudTier });
            Assert.Equal(new[] { false, false, true, true, true },
                new[] { none.GlobalShadowsOn, low.GlobalShadowsOn, medium.GlobalShadowsOn, high.GlobalShadowsOn, veryHigh.GlobalShadowsOn });
            // Very High adds lens distortion to High; everything else of Custom is the default set.
            Assert.Equal(new[] { false, false, false, false, true },
                new[] { none.LensDistortionOn, low.LensDistortionOn, medium.LensDistortionOn, high.LensDistortionOn, veryHigh.LensDistortionOn });
            // Custom must equal the default settings in every field except Preset, so Preset is
            // set to Custom on the defaults before comparing.
            GraphicsResolvedSettings defaults = GraphicsResolvedSettings.Default;
            defaults.Preset = GraphicsPreset.Custom;
            Assert.Equal(defaults, custom);
        }

        [Fact]
        public void TouchingAGraphicsOptionMakesThePresetCustomAndKeepsTheUsersChoices()
        {
            StartHome();
            Click("Open Settings Button");
            Click("Graphics Tab");
            // Starting from Low and then touching any graphics option switches the dropdown to
            // Custom right away, before Apply.
            Set("Graphics Preset Dropdown", (int)GraphicsPreset.Low);
            Set("Vignette Toggle", true);
            Assert.Equal((int)GraphicsPreset.Custom, Control<TMP_Dropdown>("Graphics Preset Dropdown").value);

            // Low bloom allows no lens flare: the dropdown is locked off.
            Assert.Equal(0, Control<TMP_Dropdown>("Lens Flare Dropdown").value);
            // The locked dropdown rejects value 3, so SetValue returns false here, where Set would
            // fail the test.
            Assert.False(UIDriver.SetValue("Lens Flare Dropdown", 3));
            // Bloom is raised first. Only after that is High lens flare accepted, so the order of
            // these two lines matters.
            Set("Bloom Dropdown", (int)BloomTier.High);
            Set("Lens Flare Dropdown", (int)LensFlareTier.High);
            Click("Apply Settings Button");

            // The saved preset is Custom, not Low.
            Assert.Equal((int)GraphicsPreset.Custom, PlayerPrefs.GetInt(PlayerPrefsKeys.PrefGraphicsPreset));
            Assert.True(Active<Vignette>());            // Low alone has no vignette
            Assert.True(Active<ScreenSpaceLensFlare>());
            // Film grain stays off: the Custom settings keep Low's values for everything the user
            // did not touch.
            Assert.False(Active<FilmGrain>());

            Click("Open Settings Button");
            // The panel reopens with the user's own choices rather than resetting them to a
            // preset's values.
            Assert.True(Control<Toggle>("Vignette Toggle").isOn);
            Assert.Equal((int)BloomTier.High, Control<TMP_Dropdown>("Bloom Dropdown").value);
            Assert.Equal((int)LensFlareTier.High, Control<TMP_Dropdown>("Lens Flare Dropdown").value);
        }
    }
}
