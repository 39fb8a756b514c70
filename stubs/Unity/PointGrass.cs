// Stand-in for the MicahW Point Grass package, not the real one.
// Written from how the project calls it. Nothing is drawn: the renderer keeps its settings, and
// BuildPoints counts a build.
using System;
using UnityEngine;
using UnityEngine.Rendering;

namespace MicahW.PointGrass
{
    /// <summary>
    /// Keeps the settings that the renderer's setters copy into serialized fields, with the
    /// projection kind taken from the PointGrassCommon enum. The one-mesh SetBladeMesh pairs that
    /// mesh with a weight of 1 and leaves the materials as they were. The array overload replaces
    /// null arrays with empty ones. SetSeed(int) also turns off seed randomising.
    /// </summary>
    public static class PointGrassCommon
    {
        public enum ProjectionType
        {
            None = 0,
            RAYCAST = 1,
        }
    }

    public class PointGrassRenderer : MonoBehaviour
    {
        [SerializeField] private MeshFilter m_DistributionSource;
        [SerializeField] private PointGrassCommon.ProjectionType m_ProjectionType;
        [SerializeField] private LayerMask m_ProjectionMask;
        [SerializeField] private bool m_UseDensity;
        [SerializeField] private float m_DensityCutoff;
        [SerializeField] private bool m_UseLength;
        [SerializeField] private Vector2 m_LengthRange = Vector2.one;
        [SerializeField] private bool m_OverwriteNormal;
        [SerializeField] private ShadowCastingMode m_ShadowMode = ShadowCastingMode.On;
        [SerializeField] private float m_PointCount;
        [SerializeField] private bool m_MultiplyPointCountByArea;
        [SerializeField] private bool m_RandomiseSeed;
        [SerializeField] private int m_Seed;
        [SerializeField] private Mesh[] m_BladeMeshes = Array.Empty<Mesh>();
        [SerializeField] private float[] m_BladeWeights = Array.Empty<float>();
        [SerializeField] private Material[] m_Materials = Array.Empty<Material>();
        /// <summary>Stand-in only: how many times BuildPoints ran.</summary>
        [NonSerialized] internal int m_BuildCount;

        public void SetDistributionSource(MeshFilter filter) => m_DistributionSource = filter;

        public void SetProjection(PointGrassCommon.ProjectionType type, LayerMask mask)
        {
            m_ProjectionType = type;
            m_ProjectionMask = mask;
        }

        public void SetDensity(bool useDensity, float cutoff)
        {
            m_UseDensity = useDensity;
            m_DensityCutoff = cutoff;
        }

        public void SetLength(bool useLength, float min, float max)
        {
            m_UseLength = useLength;
            m_LengthRange = new Vector2(min, max);
        }

        public void SetOverwriteNormal(bool overwrite) => m_OverwriteNormal = overwrite;

        public void SetShadowMode(ShadowCastingMode mode) => m_ShadowMode = mode;

        public void SetPointCount(float count, bool multiplyByArea)
        {
            m_PointCount = count;
            m_MultiplyPointCountByArea = multiplyByArea;
        }

        public void SetSeed(bool randomise) => m_RandomiseSeed = randomise;

        public void SetSeed(int seed)
        {
            m_RandomiseSeed = false;
            m_Seed = seed;
        }

        public void SetBladeMesh(Mesh mesh)
        {
            m_BladeMeshes = new[] { mesh };
            m_BladeWeights = new[] { 1f };
        }

        public void SetBladeMesh(Mesh[] meshes, float[] weights, Material[] materials)
        {
            m_BladeMeshes = meshes ?? Array.Empty<Mesh>();
            m_BladeWeights = weights ?? Array.Empty<float>();
            m_Materials = materials ?? Array.Empty<Material>();
        }

        public void SetMaterial(Material material) => m_Materials = new[] { material };

        public void BuildPoints() => m_BuildCount++;
    }
}
