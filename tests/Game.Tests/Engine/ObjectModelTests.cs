using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.EngineStandIn
{
    // The engine stand-in is one static world: these tests run one at a time.
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection { }

    public class Recorder : MonoBehaviour
    {
        [System.NonSerialized] public List<string> log = new List<string>();
        private void Awake() => log.Add("Awake");
        private void OnEnable() => log.Add("OnEnable");
        private void Start() => log.Add("Start");
        private void Update() => log.Add("Update");
        private void OnDisable() => log.Add("OnDisable");
        private void OnDestroy() => log.Add("OnDestroy");
    }

    public class Linked : MonoBehaviour
    {
        public Transform child;
        public GameObject outside;
        [SerializeField] private List<Linked> peers;
        public int[] numbers;
        [System.NonSerialized] public int runtimeOnly = 7;
        public List<Linked> Peers => peers;
    }

    public class Waiter : MonoBehaviour
    {
        [System.NonSerialized] public float resumedAt = -1f;
        [System.NonSerialized] public bool flag;
        [System.NonSerialized] public int resumedFrame = -1;

        public IEnumerator WaitSeconds(float s)
        {
            yield return new WaitForSeconds(s);
            resumedAt = Time.time;
        }

        public IEnumerator WaitFlag()
        {
            yield return new WaitUntil(() => flag);
            resumedFrame = Time.frameCount;
        }
    }

    [Collection("Engine")]
    public class LifecycleTests
    {
        public LifecycleTests() => UnityEngine.StandIn.Engine.Reset();

        [Fact]
        public void InstantiateRunsAwakeAndOnEnableBeforeReturning_StartBeforeFirstUpdate()
        {
            var prefab = Prefab.Create("Thing", typeof(Recorder));
            Assert.Empty(prefab.GetComponent<Recorder>().log);

            var clone = Object.Instantiate(prefab);
            var rec = clone.GetComponent<Recorder>();
            Assert.Equal(new[] { "Awake", "OnEnable" }, rec.log);
            Assert.Equal("Thing(Clone)", clone.name);

            UnityEngine.StandIn.Engine.Step();
            UnityEngine.StandIn.Engine.Step();
            Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "Update" }, rec.log);
        }

        [Fact]
        public void SetActiveCallsOnDisableAndOnEnable_AwakeWaitsForActivation()
        {
            var go = new GameObject("Host");
            go.SetActive(false);
            var rec = go.AddComponent<Recorder>();
            Assert.Empty(rec.log);

            go.SetActive(true);
            Assert.Equal(new[] { "Awake", "OnEnable" }, rec.log);
            go.SetActive(false);
            UnityEngine.StandIn.Engine.Step();
            go.SetActive(true);
            Assert.Equal(new[] { "Awake", "OnEnable", "OnDisable", "OnEnable" }, rec.log);

            var child = new GameObject("Child");
            var childRec = child.AddComponent<Recorder>();
            child.transform.SetParent(go.transform);
            go.SetActive(false);
            Assert.Equal("OnDisable", childRec.log[childRec.log.Count - 1]);
            Assert.False(child.activeInHierarchy);
            Assert.True(child.activeSelf);
        }
    }

    [Collection("Engine")]
    public class CoroutineTests
    {
        public CoroutineTests()
        {
            UnityEngine.StandIn.Engine.Reset();
            UnityEngine.StandIn.Engine.FrameTime = 0.1f;
        }

        [Fact]
        public void WaitForSecondsResumesOnFirstFrameAtOrPastTheTime()
        {
            var w = new GameObject("W").AddComponent<Waiter>();
            w.StartCoroutine(w.WaitSeconds(0.45f));
            for (int i = 0; i < 4; i++) UnityEngine.StandIn.Engine.Step();
            Assert.Equal(-1f, w.resumedAt);
            UnityEngine.StandIn.Engine.Step();
            Assert.Equal(0.5f, w.resumedAt, 3);
        }

        [Fact]
        public void WaitUntilResumesOnceThePredicateHolds_StopsWithTheObject()
        {
            var w = new GameObject("W").AddComponent<Waiter>();
            w.StartCoroutine(w.WaitFlag());
            UnityEngine.StandIn.Engine.Run(1f);
            Assert.Equal(-1, w.resumedFrame);
            w.flag = true;
            UnityEngine.StandIn.Engine.Step();
            Assert.Equal(Time.frameCount, w.resumedFrame);

            var w2 = new GameObject("W2").AddComponent<Waiter>();
            w2.StartCoroutine(w2.WaitFlag());
            w2.gameObject.SetActive(false);
            w2.gameObject.SetActive(true);
            w2.flag = true;
            UnityEngine.StandIn.Engine.Step();
            Assert.Equal(-1, w2.resumedFrame);
        }
    }

    [Collection("Engine")]
    public class ObjectTests
    {
        public ObjectTests() => UnityEngine.StandIn.Engine.Reset();

        [Fact]
        public void DestroyedObjectsEqualNullAfterTheFrame()
        {
            var go = new GameObject("Doomed");
            var rec = go.AddComponent<Recorder>();
            Object.Destroy(go);
            Assert.True(go != null);
            UnityEngine.StandIn.Engine.Step();

            Assert.True(go == null);
            Assert.True(rec == null);
            Assert.False(go);
            Assert.True(go.Equals(null));
            Assert.False(ReferenceEquals(go, null));
            Assert.Contains("OnDestroy", rec.log);
            Assert.Null(Object.FindAnyObjectByType<Recorder>());

            var other = new GameObject("Now");
            Object.DestroyImmediate(other);
            Assert.True(other == null);
        }

        [Fact]
        public void InstantiateRemapsReferencesInsideTheClone()
        {
            var outside = new GameObject("Outside");
            var prefab = Prefab.Create("Root", typeof(Linked));
            var child = Prefab.CreateChild(prefab, "Child", typeof(Linked));
            var root = prefab.GetComponent<Linked>();
            root.child = child.transform;
            root.outside = outside;
            root.Peers.Add(child.GetComponent<Linked>());
            root.numbers = new[] { 1, 2 };
            root.runtimeOnly = 99;

            var clone = Object.Instantiate(root);
            Assert.NotSame(root, clone);
            Assert.Same(clone.transform.GetChild(0), clone.child);
            Assert.Equal("Child", clone.child.name);
            Assert.Same(outside, clone.outside);
            Assert.Same(clone.child.GetComponent<Linked>(), clone.Peers[0]);
            Assert.NotSame(root.numbers, clone.numbers);
            Assert.Equal(new[] { 1, 2 }, clone.numbers);
            Assert.Equal(7, clone.runtimeOnly);
            Assert.Empty(child.GetComponent<Linked>().Peers);
            Assert.Same(prefab.transform.GetChild(0), root.child);
        }
    }
}
