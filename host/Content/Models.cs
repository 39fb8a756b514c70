// Host helper: blank 3D models (a child with a mesh filter and renderer holding placeholder art).
using UnityEngine;
using UnityEngine.StandIn;

namespace Host.Content
{
    public static class Models
    {
        /// <summary>A child of <paramref name="parent"/> (part of the prefab when the parent is one).</summary>
        public static GameObject Child(GameObject parent, string name, params System.Type[] components)
        {
            if (Prefab.IsAsset(parent))
                return Prefab.CreateChild(parent, name, components);
            var go = new GameObject(name, components);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>A model child: mesh filter and renderer over blank art.</summary>
        public static GameObject AddModel(GameObject parent, string name)
        {
            return Child(parent, name, typeof(MeshFilter), typeof(MeshRenderer));
        }

        /// <summary>A prefab that is only a model (menu previews, props).</summary>
        public static GameObject ModelPrefab(string name)
        {
            GameObject root = Prefab.Create(name);
            AddModel(root, "Mesh");
            return root;
        }
    }
}

namespace Host.Content
{
    public static class Effects
    {
        /// <summary>
        /// Gives every empty serialized effect field of <paramref name="component"/> (ParticleSystem,
        /// AudioSource, Light, LineRenderer) its own child object holding one, as a
        /// prefab holds its VFX and sound children. Arrays of them are left as they are.
        /// </summary>
        public static void Fill(UnityEngine.Component component)
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
            if (component == null) return;
            var kinds = new[] { typeof(UnityEngine.ParticleSystem), typeof(UnityEngine.AudioSource), typeof(UnityEngine.Light),
                typeof(UnityEngine.LineRenderer) };
            for (System.Type t = component.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
            {
                foreach (System.Reflection.FieldInfo f in t.GetFields(flags))
                {
                    bool serialized = f.IsPublic
                        ? !f.IsDefined(typeof(System.NonSerializedAttribute), false)
                        : f.IsDefined(typeof(UnityEngine.SerializeField), false);
                    if (!serialized || System.Array.IndexOf(kinds, f.FieldType) < 0)
                        continue;
                    if (f.GetValue(component) is UnityEngine.Object o && o != null)
                        continue;
                    UnityEngine.GameObject child = Models.Child(component.gameObject, Scenes.UI.Nice(f.Name), f.FieldType);
                    f.SetValue(component, child.GetComponent(f.FieldType));
                }
            }
        }
    }
}

namespace Host.Content
{
    public static class EffectsExtensions
    {
        /// <summary>Effects.Fill for every script on the object.</summary>
        public static void FillEffects(this UnityEngine.GameObject go)
        {
            foreach (UnityEngine.MonoBehaviour mb in go.GetComponents<UnityEngine.MonoBehaviour>())
                Effects.Fill(mb);
        }
    }
}
