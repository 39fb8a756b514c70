// Stand-in for Unity's engine (renderers, meshes, materials, textures, sprites, lights, gizmos),
// not the real engine. Written from Unity's public documentation and from how the project calls
// it. Nothing is drawn: these hold the values set on them and give them back.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3,
    }
}

namespace UnityEngine
{
    [Flags]
    public enum MaterialGlobalIlluminationFlags
    {
        None = 0,
        RealtimeEmissive = 1,
        BakedEmissive = 2,
        EmissiveIsBlack = 4,
        AnyEmissive = 3,
    }

    /// <summary>Base of the renderers: enabled, materials, property block and world bounds.</summary>
    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material[] m_Materials = Array.Empty<Material>();
        // Which materials are this renderer's own copies; a clone starts with none of its own.
        [NonSerialized] private bool[] m_Instanced = Array.Empty<bool>();
        private MaterialPropertyBlock m_Block = new MaterialPropertyBlock();

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                if (m_Instanced == null || m_Instanced.Length != m_Materials.Length) Array.Resize(ref m_Instanced, m_Materials.Length);
                m_Materials[0] = value;
                m_Instanced[0] = false;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set
            {
                m_Materials = value != null ? (Material[])value.Clone() : Array.Empty<Material>();
                m_Instanced = new bool[m_Materials.Length];
            }
        }

        /// <summary>The first material, copied for this renderer on first use (as Unity does).</summary>
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) return null;
                Instance(0);
                return m_Materials[0];
            }
            set => sharedMaterial = value;
        }

        /// <summary>All materials, each copied for this renderer on first use.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Instance(i);
                return (Material[])m_Materials.Clone();
            }
            set => sharedMaterials = value;
        }

        private void Instance(int i)
        {
            if (m_Instanced == null || m_Instanced.Length != m_Materials.Length) Array.Resize(ref m_Instanced, m_Materials.Length);
            if (m_Instanced[i] || m_Materials[i] == null) return;
            m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
            m_Instanced[i] = true;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            m_Block.CopyFrom(properties);
        }

        /// <summary>Fills dest with the values last given by SetPropertyBlock.</summary>
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest?.CopyFrom(m_Block);
        }

        /// <summary>World box of the mesh bounds (zero size at the position when there is no mesh).</summary>
        public Bounds bounds
        {
            get
            {
                var t = transform;
                Mesh mesh = GetMeshForBounds();
                if (mesh == null) return new Bounds(t.position, Vector3.zero);
                Bounds local = mesh.bounds;
                Matrix4x4 m = t.localToWorldMatrix;
                var world = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
                Vector3 e = local.extents;
                for (int i = 0; i < 8; i++)
                {
                    var corner = local.center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
                    world.Encapsulate(m.MultiplyPoint3x4(corner));
                }
                return world;
            }
        }

        /// <summary>
        /// Every renderer takes its bounds from a MeshFilter on the same object in this stub,
        /// including the line and skinned renderers. A line renderer therefore always gets a
        /// zero-size box at its position. Unity instead bounds a line renderer by its points and a
        /// skinned mesh renderer by its own mesh.
        /// </summary>
        internal virtual Mesh GetMeshForBounds()
        {
            var filter = GetComponent<MeshFilter>();
            return filter != null ? filter.sharedMesh : null;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        private Dictionary<int, float> m_BlendShapeWeights = new Dictionary<int, float>();

        public float GetBlendShapeWeight(int index) => m_BlendShapeWeights.TryGetValue(index, out float w) ? w : 0f;

        public void SetBlendShapeWeight(int index, float value) => m_BlendShapeWeights[index] = value;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = Array.Empty<Vector3>();
        private bool m_UseWorldSpace = true;
        private float m_StartWidth = 1f;
        private float m_EndWidth = 1f;
        private float m_WidthMultiplier = 1f;
        private AnimationCurve m_WidthCurve = new AnimationCurve(new Keyframe(0f, 1f));
        private Color m_StartColor = Color.white;
        private Color m_EndColor = Color.white;
        private Gradient m_ColorGradient = new Gradient();

        public int positionCount
        {
            get => m_Positions.Length;
            set => Array.Resize(ref m_Positions, Math.Max(0, value));
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < m_Positions.Length) m_Positions[index] = position;
        }

        public bool useWorldSpace { get => m_UseWorldSpace; set => m_UseWorldSpace = value; }
        public float startWidth { get => m_StartWidth; set => m_StartWidth = value; }
        public float endWidth { get => m_EndWidth; set => m_EndWidth = value; }
        public float widthMultiplier { get => m_WidthMultiplier; set => m_WidthMultiplier = value; }

        public AnimationCurve widthCurve
        {
            get => m_WidthCurve;
            set => m_WidthCurve = value ?? new AnimationCurve(new Keyframe(0f, 1f));
        }

        public Color startColor { get => m_StartColor; set => m_StartColor = value; }
        public Color endColor { get => m_EndColor; set => m_EndColor = value; }

        public Gradient colorGradient
        {
            get => m_ColorGradient;
            set
            {
                m_ColorGradient = value ?? new Gradient();
                m_StartColor = m_ColorGradient.Evaluate(0f);
                m_EndColor = m_ColorGradient.Evaluate(1f);
            }
        }
    }

    public class MeshFilter : Component
    {
        private Mesh m_SharedMesh;

        public Mesh sharedMesh { get => m_SharedMesh; set => m_SharedMesh = value; }
    }

    /// <summary>A mesh: vertices and triangles; bounds follow the vertices when they are set.</summary>
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = Array.Empty<Vector3>();
        private int[] m_Triangles = Array.Empty<int>();
        private Bounds m_Bounds;

        public Mesh() { }

        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set
            {
                m_Vertices = value != null ? (Vector3[])value.Clone() : Array.Empty<Vector3>();
                RecalculateBounds();
            }
        }

        public int[] triangles
        {
            get => (int[])m_Triangles.Clone();
            // Setting triangles leaves the bounds unchanged in this stub, which recalculates them
            // only when vertices are set. Unity recalculates the bounding volume when a new
            // triangle array is assigned.
            set => m_Triangles = value != null ? (int[])value.Clone() : Array.Empty<int>();
        }

        public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = default; return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            for (int i = 1; i < m_Vertices.Length; i++) b.Encapsulate(m_Vertices[i]);
            m_Bounds = b;
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        /// <summary>A stable id for a shader property name (the same name always gives the same id).</summary>
        public static int PropertyToID(string name)
        {
            name ??= "";
            lock (s_Ids)
            {
                if (!s_Ids.TryGetValue(name, out int id))
                {
                    id = s_Ids.Count + 1;
                    s_Ids[name] = id;
                }
                return id;
            }
        }
    }

    /// <summary>A material: a bag of named properties and keywords.</summary>
    public class Material : Object
    {
        private static readonly int s_ColorId = Shader.PropertyToID("_Color");
        private const string MainTex = "_MainTex";

        private Shader m_Shader;
        private Dictionary<int, object> m_Values = new Dictionary<int, object>();
        private Dictionary<string, Vector2> m_TextureOffsets = new Dictionary<string, Vector2>();
        private HashSet<string> m_Keywords = new HashSet<string>();
        private MaterialGlobalIlluminationFlags m_GlobalIlluminationFlags = MaterialGlobalIlluminationFlags.EmissiveIsBlack;

        private Material() { }

        /// <summary>A copy of source: its shader, properties and keywords.</summary>
        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            m_Shader = source.m_Shader;
            m_Values = new Dictionary<int, object>(source.m_Values);
            m_TextureOffsets = new Dictionary<string, Vector2>(source.m_TextureOffsets);
            m_Keywords = new HashSet<string>(source.m_Keywords);
            m_GlobalIlluminationFlags = source.m_GlobalIlluminationFlags;
        }

        public Color color
        {
            get => m_Values.TryGetValue(s_ColorId, out var v) && v is Color c ? c : Color.white;
            set => m_Values[s_ColorId] = value;
        }

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => m_Values[nameID] = value;

        public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);

        public MaterialGlobalIlluminationFlags globalIlluminationFlags
        {
            get => m_GlobalIlluminationFlags;
            set => m_GlobalIlluminationFlags = value;
        }

        public Vector2 mainTextureOffset
        {
            get => GetTextureOffset(MainTex);
            set => SetTextureOffset(MainTex, value);
        }

        public Vector2 GetTextureOffset(string name) => m_TextureOffsets.TryGetValue(name, out var v) ? v : Vector2.zero;

        public void SetTextureOffset(string name, Vector2 value) => m_TextureOffsets[name] = value;
    }

    /// <summary>Per-renderer property values.</summary>
    public sealed class MaterialPropertyBlock
    {
        private Dictionary<int, object> m_Values = new Dictionary<int, object>();

        public void Clear() => m_Values.Clear();

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => m_Values[nameID] = value;
        public void SetInt(int nameID, int value) => m_Values[nameID] = (float)value;
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => m_Values[nameID] = value;
        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
        public void SetVector(int nameID, Vector4 value) => m_Values[nameID] = value;
        public void SetTexture(int nameID, Texture value) => m_Values[nameID] = value;

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            if (ReferenceEquals(other, this)) return;
            m_Values.Clear();
            if (other == null) return;
            foreach (var kv in other.m_Values) m_Values[kv.Key] = kv.Value;
        }
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
    }

    public sealed class Texture2D : Texture
    {
        private static Texture2D s_White;

        private Texture2D() { }

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        /// <summary>A small all-white texture.</summary>
        public static Texture2D whiteTexture => s_White ??= new Texture2D(4, 4) { name = "UnityWhite" };
    }

    public sealed class Sprite : Object
    {
        private Sprite() { }

        /// <summary>Sprites are blank placeholders: no texture.</summary>
        public Texture2D texture => null;
        /// <summary>
        /// In this stub the rect is always empty and texture is always null. A Unity sprite instead
        /// reports the texture it was made from and the area of that texture it uses.
        /// </summary>
        public Rect textureRect => default;
    }

    public sealed class Light : Behaviour
    {
        private Color m_Color = Color.white;
        private float m_Intensity = 1f;
        private float m_Range = 10f;

        public Color color { get => m_Color; set => m_Color = value; }
        public float intensity { get => m_Intensity; set => m_Intensity = value; }
        public float range { get => m_Range; set => m_Range = value; }
    }

    /// <summary>Global illumination calls; the stand-in has no lighting to update.</summary>
    public static class DynamicGI
    {
        public static void SetEmissive(Renderer renderer, Color color) { }
    }

    /// <summary>Size of a terrain, in world units.</summary>
    public sealed class TerrainData : Object
    {
        private Vector3 m_Size = new Vector3(1000f, 600f, 1000f);

        public Vector3 size { get => m_Size; set => m_Size = value; }
    }

    public sealed class Terrain : Behaviour
    {
        private static readonly List<Terrain> s_Terrains = new List<Terrain>();
        private TerrainData m_TerrainData;

        public Terrain()
        {
            s_Terrains.Add(this);
        }

        /// <summary>The first enabled terrain on an active object, or null.</summary>
        public static Terrain activeTerrain
        {
            get
            {
                s_Terrains.RemoveAll(t => t.m_Destroyed);
                foreach (var t in s_Terrains)
                    if (t.isActiveAndEnabled) return t;
                return null;
            }
        }

        public TerrainData terrainData { get => m_TerrainData; set => m_TerrainData = value; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    /// <summary>Editor drawing aids; the stand-in draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
