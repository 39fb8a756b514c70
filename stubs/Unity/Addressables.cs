// Stand-in for Unity's Addressables package (UnityEngine.AddressableAssets and the
// AsyncOperationHandle types of UnityEngine.ResourceManagement.AsyncOperations), not the real
// package. Answers from the asset catalogue the host fills (UnityEngine.StandIn.Catalogue):
// a key matches an entry's address or one of its labels. Handles complete on the next frame,
// or at once when WaitForCompletion is called.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.StandIn;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None = 0,
        Succeeded = 1,
        Failed = 2,
    }

    internal sealed class HandleOperation<T>
    {
        private readonly Func<(T result, Exception error)> m_Work;
        private readonly TaskCompletionSource<T> m_Source = new TaskCompletionSource<T>();
        private Action<AsyncOperationHandle<T>> m_Completed;
        public AsyncOperationStatus status;
        public T result;
        public Exception error;
        public bool done;
        public bool released;

        public HandleOperation(Func<(T, Exception)> work)
        {
            m_Work = work;
            Engine.OnNextFrame(Finish);
        }

        public Task<T> Task => m_Source.Task;

        public void AddCompleted(Action<AsyncOperationHandle<T>> handler)
        {
            if (done) handler?.Invoke(new AsyncOperationHandle<T>(this));
            else m_Completed += handler;
        }

        public void RemoveCompleted(Action<AsyncOperationHandle<T>> handler) => m_Completed -= handler;

        public void Finish()
        {
            if (done) return;
            (result, error) = m_Work();
            status = error == null ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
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

    public struct AsyncOperationHandle<TObject> : IEnumerator, IEquatable<AsyncOperationHandle<TObject>>
    {
        internal readonly HandleOperation<TObject> m_Op;

        internal AsyncOperationHandle(HandleOperation<TObject> op) { m_Op = op; }

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add => m_Op?.AddCompleted(value);
            remove => m_Op?.RemoveCompleted(value);
        }

        public AsyncOperationStatus Status => m_Op?.status ?? AsyncOperationStatus.None;
        public TObject Result => m_Op != null ? m_Op.result : default;
        public bool IsDone => m_Op != null && m_Op.done;
        public float PercentComplete => IsDone ? 1f : 0f;
        public Exception OperationException => m_Op?.error;
        public Task<TObject> Task => m_Op?.Task ?? System.Threading.Tasks.Task.FromResult(default(TObject));

        public bool IsValid() => m_Op != null && !m_Op.released;

        public TObject WaitForCompletion()
        {
            m_Op?.Finish();
            return Result;
        }

        public void Release() => UnityEngine.AddressableAssets.Addressables.Release(this);

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> handle)
            => new AsyncOperationHandle(handle.m_Op, () => handle.Result, () => handle.IsDone, () => handle.Status,
                () => handle.m_Op?.Finish(), () => { if (handle.m_Op != null) handle.m_Op.released = true; });

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }

        public bool Equals(AsyncOperationHandle<TObject> other) => ReferenceEquals(m_Op, other.m_Op);
        public override bool Equals(object obj) => obj is AsyncOperationHandle<TObject> h && Equals(h);
        public override int GetHashCode() => m_Op?.GetHashCode() ?? 0;
    }

    /// <summary>A handle whose result type is not known statically.</summary>
    public struct AsyncOperationHandle : IEnumerator
    {
        internal readonly object m_Op;
        private readonly Func<object> m_Result;
        private readonly Func<bool> m_IsDone;
        private readonly Func<AsyncOperationStatus> m_Status;
        private readonly Action m_Finish;
        private readonly Action m_Release;

        internal AsyncOperationHandle(object op, Func<object> result, Func<bool> isDone, Func<AsyncOperationStatus> status,
            Action finish, Action release)
        {
            m_Op = op; m_Result = result; m_IsDone = isDone; m_Status = status; m_Finish = finish; m_Release = release;
        }

        public object Result => m_Result?.Invoke();
        public bool IsDone => m_IsDone != null && m_IsDone();
        public AsyncOperationStatus Status => m_Status?.Invoke() ?? AsyncOperationStatus.None;
        public float PercentComplete => IsDone ? 1f : 0f;
        public bool IsValid() => m_Op != null;

        public object WaitForCompletion()
        {
            m_Finish?.Invoke();
            return Result;
        }

        public AsyncOperationHandle<T> Convert<T>() => new AsyncOperationHandle<T>(m_Op as HandleOperation<T>);

        internal void ReleaseInternal() => m_Release?.Invoke();

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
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

        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback, bool releaseDependenciesOnFailure)
            => LoadAssetsAsync(key is string s ? new[] { s } : Keys(key), callback, MergeMode.Union, releaseDependenciesOnFailure);

        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(IEnumerable keys, Action<TObject> callback, MergeMode mode)
            => LoadAssetsAsync(keys, callback, mode, true);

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

        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent = null, bool instantiateInWorldSpace = false, bool trackHandle = true)
        {
            return new AsyncOperationHandle<GameObject>(new HandleOperation<GameObject>(() =>
            {
                foreach (var k in Keys(key))
                {
                    var found = Find<GameObject>(k);
                    if (found.Count > 0) return (Object.Instantiate(found[0], parent, instantiateInWorldSpace), null);
                }
                return (null, NoMatch(key, typeof(GameObject)));
            }));
        }

        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Vector3 position, Quaternion rotation, Transform parent = null, bool trackHandle = true)
        {
            return new AsyncOperationHandle<GameObject>(new HandleOperation<GameObject>(() =>
            {
                foreach (var k in Keys(key))
                {
                    var found = Find<GameObject>(k);
                    if (found.Count > 0) return (Object.Instantiate(found[0], position, rotation, parent), null);
                }
                return (null, NoMatch(key, typeof(GameObject)));
            }));
        }

        public static void Release<TObject>(TObject obj) { }

        public static void Release<TObject>(AsyncOperationHandle<TObject> handle)
        {
            if (handle.m_Op != null) handle.m_Op.released = true;
        }

        public static void Release(AsyncOperationHandle handle) => handle.ReleaseInternal();

        public static bool ReleaseInstance(GameObject instance)
        {
            if (instance == null) return false;
            Object.Destroy(instance);
            return true;
        }
    }
}
