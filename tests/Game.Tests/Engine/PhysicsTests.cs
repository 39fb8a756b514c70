using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.EngineStandIn
{
    /// <summary>Logs the physics messages its object receives, with the other object's name and x.</summary>
    public class ContactRecorder : MonoBehaviour
    {
        [System.NonSerialized] public List<string> log = new List<string>();
        [System.NonSerialized] public List<float> xAtMessage = new List<float>();

        private void OnTriggerEnter(Collider other) => Note("Enter", other);
        private void OnTriggerExit(Collider other) => Note("Exit", other);
        private void OnCollisionEnter(Collision collision) => Note("CollisionEnter", collision.collider);

        private void Note(string what, Collider other)
        {
            log.Add(what + ":" + other.name);
            xAtMessage.Add(other.transform.position.x);
        }
    }

    [Collection("Engine")]
    public class TriggerTests
    {
        public TriggerTests() => UnityEngine.StandIn.Engine.Reset();

        private static ContactRecorder MakeZone()
        {
            var zone = new GameObject("Zone");
            var box = zone.AddComponent<BoxCollider>();
            box.size = new Vector3(2f, 2f, 2f);
            box.isTrigger = true;
            return zone.AddComponent<ContactRecorder>();
        }

        [Fact]
        public void RigidbodyPassingThroughTrigger_GetsOneEnterWhileInsideAndOneExitAfterLeaving_OnBothSides()
        {
            ContactRecorder zone = MakeZone();
            var ball = new GameObject("Ball");
            ball.transform.position = new Vector3(-5f, 0f, 0f);
            ball.AddComponent<SphereCollider>().radius = 0.5f;
            var body = ball.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.linearVelocity = new Vector3(5f, 0f, 0f);
            ContactRecorder ballLog = ball.AddComponent<ContactRecorder>();

            UnityEngine.StandIn.Engine.Run(0.6f);
            Assert.Empty(zone.log); // still 1.5 m short of the zone

            UnityEngine.StandIn.Engine.Run(2.4f); // x is now about 10: in, then out again

            Assert.Equal(new[] { "Enter:Ball", "Exit:Ball" }, zone.log);
            Assert.Equal(new[] { "Enter:Zone", "Exit:Zone" }, ballLog.log);
            Assert.InRange(zone.xAtMessage[0], -1.5f, -1.4f);  // first step in which the sphere touches the box
            Assert.InRange(zone.xAtMessage[1], 1.5f, 1.6f);    // first step after it left
            Assert.True(ball.transform.position.x > 9f);
        }

        [Fact]
        public void ColliderWithoutRigidbodyMovedThroughTrigger_SendsNothing_KinematicBodySendsEnterAndExit()
        {
            ContactRecorder zone = MakeZone();
            var plain = new GameObject("Plain");
            plain.AddComponent<SphereCollider>();
            var kinematic = new GameObject("Kinematic");
            kinematic.AddComponent<SphereCollider>();
            var body = kinematic.AddComponent<Rigidbody>();
            body.isKinematic = true;

            for (int i = 0; i <= 100; i++)
            {
                Vector3 p = new Vector3(-5f + i * 0.1f, 0f, 0f);
                plain.transform.position = p + new Vector3(0f, 0f, 0.2f);
                body.MovePosition(p);
                UnityEngine.StandIn.Engine.Step();
            }

            Assert.Equal(new[] { "Enter:Kinematic", "Exit:Kinematic" }, zone.log);
        }

        [Fact]
        public void DynamicBodyHittingStaticCollider_GetsCollisionEnter_AndIsNotLeftInsideIt()
        {
            var wall = new GameObject("Wall");
            wall.transform.position = new Vector3(3f, 0f, 0f);
            wall.AddComponent<BoxCollider>();
            ContactRecorder wallLog = wall.AddComponent<ContactRecorder>();
            var ball = new GameObject("Ball");
            ball.AddComponent<SphereCollider>().radius = 0.5f;
            var body = ball.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.linearVelocity = new Vector3(4f, 0f, 0f);

            UnityEngine.StandIn.Engine.Run(1.5f);

            Assert.Equal(new[] { "CollisionEnter:Ball" }, wallLog.log);
            Assert.InRange(ball.transform.position.x, 1.9f, 2.01f); // resting against the wall's face at x = 2.5
        }
    }

    [Collection("Engine")]
    public class RaycastTests
    {
        private readonly RaycastHit[] hits = new RaycastHit[8];

        public RaycastTests() => UnityEngine.StandIn.Engine.Reset();

        private static GameObject Box(string name, float x, int layer = 0, bool trigger = false)
        {
            var go = new GameObject(name) { layer = layer };
            go.transform.position = new Vector3(x, 0f, 0f);
            go.AddComponent<BoxCollider>().isTrigger = trigger;
            return go;
        }

        [Fact]
        public void HitsComeNearestFirst_AndRaycastReturnsTheNearest()
        {
            Box("Far", 9f);
            Box("Middle", 6f);
            Box("Near", 3f);

            int count = Physics.RaycastNonAlloc(Vector3.zero, Vector3.right, hits, 100f);
            bool any = Physics.Raycast(new Vector3(0f, 0.2f, 0f), Vector3.right * 2f, out RaycastHit nearest, 100f);

            Assert.Equal(3, count);
            Assert.Equal(new[] { "Near", "Middle", "Far" }, new[] { hits[0].collider.name, hits[1].collider.name, hits[2].collider.name });
            Assert.Equal(new[] { 2.5f, 5.5f, 8.5f }, new[] { hits[0].distance, hits[1].distance, hits[2].distance });
            Assert.True(any);
            Assert.Equal("Near", nearest.transform.name);
            Assert.Equal(new Vector3(2.5f, 0.2f, 0f), nearest.point);
            Assert.Equal(Vector3.left, nearest.normal);
            Assert.Equal(0, Physics.RaycastNonAlloc(Vector3.zero, Vector3.right, hits, 2f)); // stops short of Near
        }

        [Fact]
        public void LayerMaskSkipsMaskedLayers()
        {
            Box("Near", 3f);
            Box("Blocker", 6f, layer: 8);
            Box("Far", 9f);
            int withoutLayer8 = ~(1 << 8);

            int count = Physics.RaycastNonAlloc(Vector3.zero, Vector3.right, hits, 100f, withoutLayer8);
            bool any = Physics.Raycast(new Vector3(4f, 0f, 0f), Vector3.right, out RaycastHit hit, 100f, withoutLayer8);
            bool onlyLayer8 = Physics.Raycast(Vector3.zero, Vector3.right, out RaycastHit hit8, 100f, 1 << 8);

            Assert.Equal(2, count);
            Assert.Equal(new[] { "Near", "Far" }, new[] { hits[0].collider.name, hits[1].collider.name });
            Assert.True(any);
            Assert.Equal("Far", hit.collider.name);
            Assert.True(onlyLayer8);
            Assert.Equal("Blocker", hit8.collider.name);
        }

        [Fact]
        public void TriggersAreHitPerQueryTriggerInteraction()
        {
            Box("Solid", 5f);
            Box("Trigger", 2f, trigger: true);
            bool saved = Physics.queriesHitTriggers;
            try
            {
                Physics.Raycast(Vector3.zero, Vector3.right, out RaycastHit collide, 100f, ~0, QueryTriggerInteraction.Collide);
                Physics.Raycast(Vector3.zero, Vector3.right, out RaycastHit ignore, 100f, ~0, QueryTriggerInteraction.Ignore);
                Physics.queriesHitTriggers = true;
                Physics.Raycast(Vector3.zero, Vector3.right, out RaycastHit globalOn, 100f, ~0, QueryTriggerInteraction.UseGlobal);
                Physics.queriesHitTriggers = false;
                Physics.Raycast(Vector3.zero, Vector3.right, out RaycastHit globalOff, 100f, ~0, QueryTriggerInteraction.UseGlobal);

                Assert.Equal("Trigger", collide.collider.name);
                Assert.Equal("Solid", ignore.collider.name);
                Assert.Equal("Trigger", globalOn.collider.name);
                Assert.Equal("Solid", globalOff.collider.name);
            }
            finally
            {
                Physics.queriesHitTriggers = saved;
            }
        }
    }
}
