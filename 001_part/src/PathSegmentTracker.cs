using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
    /// PathSegmentTracker
    /// 
    /// Purpose:
    /// This is the shared progress authority for a tube run. It caches path
    /// bounds, tracks the closest segment, and publishes normalized progress.
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class PathSegmentTracker : MonoBehaviour, IPathProgressProvider
    {
        #region SERIALIZED FIELDS

        [Header("Dependencies")]
        public TubePathBuilder pathBuilder;

        #endregion

        #region RUNTIME STATE

        [Header("Band Indices")]
        public int currentIndex;
        public int nextIndex;
        private const float ProgressEpsilon = 0.0005f;

        private List<Vector3> pathPoints;
        private List<Quaternion> pathRotations;
        private float bandSize = 1000f;
        #endregion

        #region ESSENTIAL READ-ONLY DATA

        /// <summary> Closest world-space point on the path segment. </summary>
        public Vector3 ClosestPoint { get; private set; }

        /// <summary> Forward direction of the closest path ray (segment normalized). </summary>
        public Vector3 PathForward { get; private set; }

        /// <summary> Rotation sampled from pathRotations; fallback to the path tangent if none. </summary>
        public Quaternion PathRotation { get; private set; }

        /// <summary> Distance along the path in world units, using [currentIndex, nextIndex] bands. </summary>
        public float PathDistance => bandSize * Mathf.Max(0f, currentIndex + Mathf.Clamp01(SegmentT));

        /// <summary> Parametric location inside that closest segment [0..1]. </summary>
        public float SegmentT { get; private set; }

        /// <summary> Squared distance from this tracker to the closest path point. </summary>
        public float DistanceToPathSqr { get; private set; }

        /// <summary>
        /// Normalized global progress [0..1] across the ribbon using current closest segment.
        /// Uses Count-1 formula because endpoints are included in the sampled points.
        /// </summary>
        public float NormalizedPathProgress { get; private set; }

        public event Action<float> ProgressChanged;
        #endregion

        #region PUBLIC API

        /// <summary>
        /// Initialize/refresh cached path data and run one projection pass.
        /// Safe to call after path generation or track handover.
        /// </summary>
        public void Initialize()
        {
            CachePathData();
            ForceUpdateFromTransform();
        }

        /// <summary>
        /// Reset tracking to path start for fresh runs.
        /// </summary>
        public void ResetToStart()
        {
            if (pathBuilder == null) return;

            CachePathData();

            int count = pathPoints?.Count ?? 0;
            if (count < 2)
            {
                currentIndex = 0;
                nextIndex = 0;
                ClosestPoint = transform.position;
                PathForward = transform.forward;
                PathRotation = transform.rotation;
                SegmentT = 0f;
                DistanceToPathSqr = 0f;
                SetProgress01(0f);
                return;
            }

            currentIndex = 0;
            nextIndex = 1;

            UpdateProjectionForSegment(currentIndex, nextIndex, forcedT: -1f);
            UpdateNormalizedProgress(count);
        }

        /// <summary>
        /// Runs one immediate closest-segment resolve and caches all outputs.
        /// Useful after handover or when transform changed outside Update.
        /// </summary>
        public void ForceUpdateFromTransform()
        {
            if (pathBuilder == null) return;

            CachePathData();
            int count = pathPoints?.Count ?? 0;
            if (count < 2) return;

            ClampIndices(count);
            ResolveClosestSegment(count);
            UpdateNormalizedProgress(count);
        }
        #endregion

        #region UNITY LIFECYCLE

        private void Update()
        {
            if (!pathBuilder) return;

            CachePathData();
            int count = pathPoints?.Count ?? 0;
            if (count < 2) return;

            ClampIndices(count);
            ResolveClosestSegment(count);
            UpdateNormalizedProgress(count);
        }
        #endregion

        #region PRIVATE METHODS

        private void CachePathData()
        {
            if (pathBuilder == null) return;

            pathPoints = pathBuilder.globalPathPoints;
            pathRotations = pathBuilder.globalPathRotations;
            bandSize = pathBuilder.BandSize;
        }

        private void ClampIndices(int count)
        {
            if (currentIndex < 0) currentIndex = 0;
            if (currentIndex > count - 2) currentIndex = count - 2;

            if (nextIndex <= currentIndex) nextIndex = currentIndex + 1;
            if (nextIndex > count - 1) nextIndex = count - 1;
        }

        private void ResolveClosestSegment(int count)
        {
            if (pathPoints == null || count < 2) return;

            Vector3 origin = transform.position;

            int bestA = 0;
            int bestB = 1;
            float bestT = 0f;
            float bestSq = float.MaxValue;

            for (var i = 0; i < count - 1; i++)
            {
                Vector3 a = pathPoints[i];
                Vector3 b = pathPoints[i + 1];
                Vector3 ab = b - a;
                float abSq = ab.sqrMagnitude;

                float t = 0f;
                if (abSq > 0f) t = Mathf.Clamp01(Vector3.Dot(origin - a, ab) / abSq);

                Vector3 closest = a + t * ab;
                float distSq = (origin - closest).sqrMagnitude;

                if (distSq >= bestSq) continue;
                bestSq = distSq;
                bestA = i;
                bestB = i + 1;
                bestT = t;
            }

            currentIndex = bestA;
            nextIndex = bestB;
            UpdateProjectionForSegment(currentIndex, nextIndex, bestT);
        }

        /// <summary>
        /// Compute closest point + metadata for explicit segment indices.
        /// forcedT lets callers lock t to a known boundary (entry/exit).
        /// </summary>
        private void UpdateProjectionForSegment(int segmentIndex, int segmentNextIndex, float forcedT = -1f)
        {
            if (pathPoints == null) return;

            Vector3 start = pathPoints[segmentIndex];
            Vector3 end = pathPoints[segmentNextIndex];
            Vector3 diff = end - start;
            float abSqr = diff.sqrMagnitude;

            if (abSqr <= 0f)
            {
                ClosestPoint = start;
                PathForward = transform.forward;
                SegmentT = 0f;
                DistanceToPathSqr = (transform.position - start).sqrMagnitude;

                if (pathRotations != null && pathRotations.Count == pathPoints.Count && segmentIndex < pathRotations.Count)
                    PathRotation = pathRotations[segmentIndex];
                else
                    PathRotation = transform.rotation;
                return;
            }

            Vector3 position = transform.position;
            Vector3 rel = position - start;

            float t = forcedT >= 0f ? Mathf.Clamp01(forcedT) : Mathf.Clamp01(Vector3.Dot(rel, diff) / abSqr);

            Vector3 closest = start + t * diff;
            ClosestPoint = closest;
            PathForward = diff.normalized;
            SegmentT = t;

            Vector3 distVec = position - closest;
            DistanceToPathSqr = distVec.sqrMagnitude;

            if (pathRotations != null && pathRotations.Count == pathPoints.Count)
            {
                int rotA = Mathf.Clamp(segmentIndex, 0, pathRotations.Count - 1);
                int rotB = Mathf.Clamp(segmentNextIndex, 0, pathRotations.Count - 1);
                PathRotation = Quaternion.Slerp(pathRotations[rotA], pathRotations[rotB], t);
            }
            else
            {
                // Fallback: look along the path tangent.
                PathRotation = Quaternion.LookRotation(PathForward, transform.up);
            }
        }

        /// <summary>
        /// Convert current segment position into [0..1] over all path points.
        /// Uses Count-1 because endpoints are included in the cached points.
        /// </summary>
        private void UpdateNormalizedProgress(int count)
        {
            if (count < 2)
            {
                SetProgress01(0f);
                return;
            }

            float denom = count - 1;
            float progressed = currentIndex + SegmentT;
            float progress01 = 0f;
            if (denom > 0f)
                progress01 = progressed / denom;

            SetProgress01(progress01);
        }

        private void SetProgress01(float progress01)
        {
            float clamped = Mathf.Clamp01(progress01);
            if (Mathf.Abs(clamped - NormalizedPathProgress) <= ProgressEpsilon
                && (clamped < 1f || NormalizedPathProgress >= 1f))
                return;

            NormalizedPathProgress = clamped;
            ProgressChanged?.Invoke(NormalizedPathProgress);
        }
        #endregion
    }
