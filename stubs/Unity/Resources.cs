// Stand-in for Unity's engine (Resources), not the real engine. Answers from the asset
// catalogue the host fills (UnityEngine.StandIn.Catalogue); paths compare without case.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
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
    }
}
