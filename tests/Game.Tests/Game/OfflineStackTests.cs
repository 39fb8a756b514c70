using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Game
{
    // Inside Game.Tests the name Engine is the test folder's namespace; this is the stand-in driver.
    using Engine = UnityEngine.StandIn.Engine;

    // The engine stand-in is one static world: these tests share the engine collection.
    [Collection("Engine")]
    public class OfflineStackTests
    {
        public OfflineStackTests()
        {
            Engine.Reset();
        }

        #region TubePathBuilder
        /// <summary>
        /// Only the seed and segment count vary; the curve chances stay fixed, so one seed always
        /// gets the same settings.
        /// </summary>
        private static TubePathBuilder CreateBuilder(int seed, int segments = 6)
        {
            TubePathBuilder builder = new GameObject("Path").AddComponent<TubePathBuilder>();
            builder.maxSegments = segments;
            builder.curveChance = 0.8f;
            builder.verticalCurveChance = 0.4f;
            builder.seed = seed;
            return builder;
        }

        /// <summary>
        /// The seed is applied before Generate, and the points are copied into a new list so the
        /// builder's own list is not handed out.
        /// </summary>
        private static List<Vector3> Build(TubePathBuilder builder)
        {
            builder.ApplySeed();
            builder.Generate(builder.transform);
            return new List<Vector3>(builder.globalPathPoints);
        }

        [Fact]
        public void TubePathBuilder_PathHasOnePointPerBand_AndTheCellGridOneBandPerInterval()
        {
            // Worked numbers: 4 segments of 20 bands at 50 m make 80 bands and 4 × 20 × 50 = 4000
            // m of path.
            TubePathBuilder builder = CreateBuilder(7, segments: 4);
            Build(builder);
            builder.BuildCellGrid();

            Assert.Equal(4, builder.spawned.Count);
            Assert.Equal(50f, builder.BandSize, 3);
            Assert.Equal(4 * 20 * 50f, builder.TotalPathLength, 2);
            Assert.True(builder.HasCellGrid);
            Assert.Equal(4 * 20, builder.CellGrid.BandCount);

            // The first segment is straight along the builder's forward, 50 m per band.
            for (int i = 0; i <= 20; i++)
            {
                // The loop includes i = 20, so it checks 21 points: the 20 bands of the first
                // segment plus that segment's end point.
                Vector3 p = builder.globalPathPoints[i];
                Assert.Equal(i * 50f, p.z, 2);
                Assert.Equal(0f, p.x, 2);
                Assert.Equal(0f, p.y, 2);
            }

            // Every band is close to one band size long, curves included.
            for (int i = 0; i < builder.globalPathPoints.Count - 1; i++)
            {
                // Consecutive points are one band apart; the range 40–60 allows for curves bending
                // a 50 m band.
                float length = Vector3.Distance(builder.globalPathPoints[i], builder.globalPathPoints[i + 1]);
                Assert.InRange(length, 40f, 60f);
            }
        }

        [Fact]
        public void TubePathBuilder_TubeCenterAtDistance_FollowsThePathAndClampsAtItsEnds()
        {
            // The default of 6 segments gives 120 bands; the distances below fall within them
            // except for the two clamp checks.
            TubePathBuilder builder = CreateBuilder(42);
            Build(builder);
            List<Vector3> points = builder.globalPathPoints;

            // Distance 0 gives the first point, facing within 0.5° of the builder's forward.
            builder.GetTubeCenterAtDistance(0f, out Vector3 start, out Quaternion startRotation);
            Assert.True(Vector3.Distance(points[0], start) < 0.01f);
            Assert.True(Vector3.Angle(startRotation * Vector3.forward, Vector3.forward) < 0.5f);

            // 37 × 50 = 1850 m lands exactly on point 37.
            builder.GetTubeCenterAtDistance(37 * 50f, out Vector3 onPoint, out _);
            Assert.True(Vector3.Distance(points[37], onPoint) < 0.01f);

            // 37.5 × 50 = 1875 m is halfway through band 37, so the centre is the midpoint of
            // points 37 and 38, and the rotation faces within 10° of that band's direction.
            builder.GetTubeCenterAtDistance(37.5f * 50f, out Vector3 between, out Quaternion betweenRotation);
            Assert.True(Vector3.Distance((points[37] + points[38]) * 0.5f, between) < 0.01f);
            Vector3 along = (points[38] - points[37]).normalized;
            Assert.True(Vector3.Angle(betweenRotation * Vector3.forward, along) < 10f);

            // Distances past the end or before the start clamp to the last or first point.
            builder.GetTubeCenterAtDistance(builder.TotalPathLength + 5000f, out Vector3 past, out _);
            Assert.True(Vector3.Distance(points[points.Count - 1], past) < 0.01f);

            builder.GetTubeCenterAtDistance(-100f, out Vector3 before, out _);
            Assert.True(Vector3.Distance(points[0], before) < 0.01f);
        }
        #endregion

        #region StatusHandler
        /// <summary>
        /// The StatusHandler sits beside a TestHealthComponent initialised to maxHP on the same
        /// object.
        /// </summary>
        private static StatusHandler CreateStatusTarget(int maxHP = 100)
        {
            var go = new GameObject("Target");
            StatusHandler handler = go.AddComponent<StatusHandler>();
            TestHealthComponent health = go.AddComponent<TestHealthComponent>();
            health.Initialise(maxHP);
            return handler;
        }

        [Fact]
        public void StatusHandler_SumsModifiersPerStat_AndExpiresTimedOnes()
        {
            StatusHandler handler = CreateStatusTarget();
            var changes = new List<StatType>();
            handler.OnStatChanged += changes.Add;

            // The arguments here are stat, flat amount, percent, duration, a flag, buff name and
            // source; the two with duration 0 act as permanent in this test.
            handler.ApplyModifier(new StatModifier(StatType.Speed, 5f, 0.1f, 0f, true, "Permanent", null));
            handler.ApplyModifier(new StatModifier(StatType.Speed, 3f, 0.2f, 0.5f, true, "Timed", null));
            handler.ApplyModifier(new StatModifier(StatType.FireRate, 0f, 0.5f, 0f, true, "Other", null));

            (float flat, float percent) = handler.GetTotals(StatType.Speed);
            Assert.Equal(8f, flat, 4);
            Assert.Equal(0.3f, percent, 4);
            Assert.Equal(0.5f, handler.GetTotals(StatType.FireRate).Percent, 4);

            // At 0.3 s the 0.5 s timed modifier still counts; after another 0.4 s (0.7 s in all)
            // it has expired, leaving flat 5 and 0.1.
            Engine.Run(0.3f);
            Assert.Equal(8f, handler.GetTotals(StatType.Speed).Flat, 4);

            Engine.Run(0.4f);
            (flat, percent) = handler.GetTotals(StatType.Speed);
            Assert.Equal(5f, flat, 4);
            Assert.Equal(0.1f, percent, 4);
            Assert.False(handler.HasModifier("Timed"));
            Assert.True(handler.HasModifier("Permanent"));
            // One change event is raised per apply (Speed, Speed, FireRate) and one more, Speed,
            // when the timed modifier expires.
            Assert.Equal(new[] { StatType.Speed, StatType.Speed, StatType.FireRate, StatType.Speed }, changes);
        }

        /// <summary>
        /// Gives the source id "Source" that RemoveBySourceId matches.
        /// </summary>
        private sealed class Source : IStatModSource
        {
            public string SourceId => "Source";
        }

        [Fact]
        public void StatusHandler_SameSourceAndBuffNameReplaces_AndRemovingTheLastClearsTheTotal()
        {
            StatusHandler handler = CreateStatusTarget();
            var source = new Source();

            // The second modifier has the same source and buff name, so it replaces the first: the
            // percent is 0.5, not 0.7, and only one modifier is active.
            handler.ApplyModifier(new StatModifier(StatType.Speed, 0f, 0.2f, 0f, true, "Buff", source));
            handler.ApplyModifier(new StatModifier(StatType.Speed, 0f, 0.5f, 0f, true, "Buff", source));
            Assert.Equal(0.5f, handler.GetTotals(StatType.Speed).Percent, 4);
            Assert.Single(handler.ActiveModifiers);

            // Removing the only Speed modifier resets the total to (0, 0).
            handler.RemoveBySourceId("Source");
            Assert.Equal((0f, 0f), handler.GetTotals(StatType.Speed));
        }
        #endregion

        #region GameEvent
        [Fact]
        public void GameEvent_RaisesEachPayloadToItsSubscribersOnly()
        {
            GameEvent channel = ScriptableObject.CreateInstance<GameEvent>();
            int plain = 0;
            var toggles = new List<bool>();
            Vector3 location = Vector3.zero;
            (Color color, float alpha) filter = default;
            (int, int) stat = default;

            // Raised before anyone subscribes, so this toggle must not show up in the toggles list
            // later.
            channel.RaiseEvent(true); // nobody listens yet
            channel.OnEventRaised += () => plain++;
            channel.OnToggleEventRaised += toggles.Add;
            channel.OnLocationEventRaised += p => location = p;
            channel.OnColorEventRaised += (c, a) => filter = (c, a);
            channel.OnStatUpdateEventRaised += (a, b) => stat = (a, b);

            // Each overload goes only to the event for its own payload, so the plain event counts
            // just one raise.
            channel.RaiseEvent();
            channel.RaiseEvent(true);
            channel.RaiseEvent(false);
            channel.RaiseEvent(new Vector3(1f, 2f, 3f));
            channel.RaiseEvent(Color.red, 0.5f);
            channel.RaiseEvent(12, 90);

            Assert.Equal(1, plain);
            Assert.Equal(new[] { true, false }, toggles);
            Assert.Equal(new Vector3(1f, 2f, 3f), location);
            Assert.Equal((Color.red, 0.5f), filter);
            Assert.Equal((12, 90), stat);

            // After unsubscribing, the next toggle raise is not recorded and the count stays at 2.
            channel.OnToggleEventRaised -= toggles.Add;
            channel.RaiseEvent(true);
            Assert.Equal(2, toggles.Count);
        }
        #endregion
    }
}
