// Stand-in for Unity's Addressables package (UnityEngine.AddressableAssets and the
// AsyncOperationHandle types of UnityEngine.ResourceManagement.AsyncOperations), not the real
// package. Answers from the asset catalogue the host fills (UnityEngine.StandIn.Catalogue):
// a key matches an entry's address or one of its labels. Handles complete on the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.StandIn;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    internal sealed class HandleOperation<T>
    {
        private readonly Func<(T result, Exception error)> m_Work;
        private readonly TaskCompletionSource<T> m_Source = new TaskCompletionSource<T>();
        private Action<AsyncOperationHandle<T>> m_Completed;
        public T result;
        public Exception error;
        public bool done;

        public HandleOperation(Func<(T, Exception)> work)
        {
            m_Work = work;
            Engine.OnNextFrame(Finish);
        }

        public Task<T> Task => m_Source.Task;

        public void Finish()
        {
            if (done) return;
            (result, error) = m_Work();
            done = true;
            if (error != null) Debug.LogException(error);
            var handlers = m_Completed;
            m_Completed = null;
            if (handlers != null)
            {
                foreach (Action<AsyncOperationHandle<T>> h in handlers.GetInvocationList())
                {
                    try { h(new AsyncOperationHandle<T>(this)); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
            m_Source.TrySetResult(result);
        }
    }

    /// <summary>
    /// Unlike Unity's AsyncOperationHandle, this stub has no Result, Status or Completed members,
    /// so callers can read a loaded asset only through Task or after waiting on the handle.
    /// </summary>
    public struct AsyncOperationHandle<TObject> : IEnumerator, IEquatable<AsyncOperationHandle<TObject>>
    {
        internal readonly HandleOperation<TObject> m_Op;

        internal AsyncOperationHandle(HandleOperation<TObject> op) { m_Op = op; }
        public bool IsDone => m_Op != null && m_Op.done;
        public Task<TObject> Task => m_Op?.Task ?? System.Threading.Tasks.Task.FromResult(default(TObject));

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }

        public bool Equals(AsyncOperationHandle<TObject> other) => ReferenceEquals(m_Op, other.m_Op);
        public override bool Equals(object obj) => obj is AsyncOperationHandle<TObject> h && Equals(h);
        public override int GetHashCode() => m_Op?.GetHashCode() ?? 0;
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        public enum MergeMode
        {
            None = 0,
            UseFirst = 0,
            Union = 1,
            Intersection = 2,
        }

        private sealed class InvalidKeyException : Exception
        {
            public InvalidKeyException(string message) : base(message) { }
        }

        private static Exception NoMatch(object key, Type type)
            => new InvalidKeyException("InvalidKeyException: No Location found for Key=" + key + ", Type=" + type);

        private static List<T> Find<T>(string key)
        {
            var list = new List<T>();
            foreach (var e in Catalogue.Matching(key, StringComparison.Ordinal))
                if (Catalogue.As(e.asset, typeof(T)) is T t && !(t is Object o && o == null)) list.Add(t);
            return list;
        }

        private static IEnumerable<string> Keys(object key)
        {
            if (key is string s) { yield return s; yield break; }
            if (key is IEnumerable many)
            {
                foreach (var k in many) if (k != null) yield return k.ToString();
                yield break;
            }
            if (key != null) yield return key.ToString();
        }

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            return new AsyncOperationHandle<TObject>(new HandleOperation<TObject>(() =>
            {
                foreach (var k in Keys(key))
                {
                    var found = Find<TObject>(k);
                    if (found.Count > 0) return (found[0], null);
                }
                return (default, NoMatch(key, typeof(TObject)));
            }));
        }

        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback)
            => LoadAssetsAsync(key is string s ? new[] { s } : Keys(key), callback, MergeMode.Union, true);

        /// <summary>
        /// This stub ignores releaseDependenciesOnFailure; in Addressables, passing true releases
        /// whatever did load once any location fails.
        /// </summary>
        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(IEnumerable keys, Action<TObject> callback, MergeMode mode, bool releaseDependenciesOnFailure)
        {
            var keyList = new List<string>(Keys(keys));
            return new AsyncOperationHandle<IList<TObject>>(new HandleOperation<IList<TObject>>(() =>
            {
                List<TObject> result = null;
                foreach (var k in keyList)
                {
                    var found = Find<TObject>(k);
                    if (result == null) { result = found; if (mode == MergeMode.UseFirst && found.Count > 0) break; continue; }
                    if (mode == MergeMode.UseFirst) { if (result.Count == 0) result = found; else break; }
                    else if (mode == MergeMode.Union) { foreach (var f in found) if (!result.Contains(f)) result.Add(f); }
                    else result = result.FindAll(found.Contains);
                }
                if (result == null || result.Count == 0)
                    return (null, NoMatch(string.Join(", ", keyList), typeof(TObject)));
                if (callback != null)
                    foreach (var r in result)
                    {
                        try { callback(r); }
                        catch (Exception e) { Debug.LogException(e); }
                    }
                return (result, null);
            }));
        }
    }
}
