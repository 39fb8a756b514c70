// Stand-in for Unity's engine (UnityEngine.Pool), not the real engine.
using System.Collections.Generic;

namespace UnityEngine.Pool
{
    /// <summary>Reuses collections; Release clears the collection and keeps it for the next Get.</summary>
    public class CollectionPool<TCollection, TItem> where TCollection : class, ICollection<TItem>, new()
    {
        private static readonly Stack<TCollection> s_Pool = new Stack<TCollection>();

        public static TCollection Get()
        {
            lock (s_Pool) return s_Pool.Count > 0 ? s_Pool.Pop() : new TCollection();
        }

        public static void Release(TCollection toRelease)
        {
            if (toRelease == null) return;
            toRelease.Clear();
            lock (s_Pool)
            {
                if (!s_Pool.Contains(toRelease)) s_Pool.Push(toRelease);
            }
        }
    }
}
