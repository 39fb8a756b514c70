// Host helper: blank art. Sprites, meshes, materials, textures and audio clips are placeholders
// with a name; nothing here draws or plays.
using System;
using UnityEngine;

namespace Host.Content
{
    public static class Art
    {
        public static T Blank<T>(string name) where T : UnityEngine.Object
        {
            var o = (T)Activator.CreateInstance(typeof(T), true);
            o.name = name;
            return o;
        }

        public static Sprite Sprite(string name) => Blank<Sprite>(name);
        public static AudioClip Clip(string name) => Blank<AudioClip>(name);
        public static Mesh Mesh(string name) => Blank<Mesh>(name);
        public static Material Material(string name) => Blank<Material>(name);
        public static Texture2D Texture(string name) => Blank<Texture2D>(name);
    }
}
