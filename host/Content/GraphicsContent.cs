// Host content: the URP global volume profile the scenes' Global Volume holds, with one override of
// every post-processing effect the graphics presets switch (bloom, motion blur, vignette, lens
// flare, clouds...), and the scene-object builders for the volume and the camera's URP data.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace Host.Content
{
    public static class GraphicsContent
    {
        public static VolumeProfile GlobalProfile { get; private set; }

        public static void Build()
        {
            GlobalProfile = ScriptableObject.CreateInstance<VolumeProfile>();
            GlobalProfile.name = "Global Volume Profile";
            MethodInfo add = typeof(VolumeProfile).GetMethod(nameof(VolumeProfile.Add));
            foreach (Type t in typeof(VolumeComponent).Assembly.GetTypes())
            {
                if (t.IsAbstract || !typeof(VolumeComponent).IsAssignableFrom(t) || t == typeof(VolumeComponent))
                    continue;
                add.MakeGenericMethod(t).Invoke(GlobalProfile, new object[] { true });
            }
        }

        /// <summary>A scene's "Global Volume" object over the shared profile.</summary>
        public static Volume GlobalVolume()
        {
            var go = new GameObject("Global Volume", typeof(Volume));
            var volume = go.GetComponent<Volume>();
            volume.sharedProfile = GlobalProfile;
            return volume;
        }

        /// <summary>Adds the URP camera data a URP camera carries.</summary>
        public static void AddCameraData(Camera camera)
        {
            if (!camera.GetComponent<UniversalAdditionalCameraData>())
                camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
        }
    }
}
