// Stand-in for Unity's engine (Resources), not the real engine. Answers from the asset
// catalogue the host fills (UnityEngine.StandIn.Catalogue); paths compare without case.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset => m_Asset;
    }

    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (var e in Catalogue.Entries)
            {
                if (!string.Equals(e.address, path, StringComparison.OrdinalIgnoreCase)) continue;
                if (Catalogue.As(e.asset, systemTypeInstance) is Object o && o != null) return o;
            }
            return null;
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        public static T[] LoadAll<T>(string path) where T : Object
            => Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = (path ?? "").Trim('/');
            var list = new List<Object>();
            foreach (var e in Catalogue.Entries)
            {
                bool inFolder = folder.Length == 0
                    || string.Equals(e.address, folder, StringComparison.OrdinalIgnoreCase)
                    || e.address.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase);
                if (inFolder && Catalogue.As(e.asset, systemTypeInstance) is Object o && o != null) list.Add(o);
            }
            return list.ToArray();
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest();
            Engine.OnNextFrame(() =>
            {
                request.m_Asset = Load(path, type);
                request.Complete();
            });
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            Engine.OnNextFrame(op.Complete);
            return op;
        }

        public static void UnloadAsset(Object assetToUnload) { }
    }
}
