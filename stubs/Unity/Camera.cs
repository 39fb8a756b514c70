// Stand-in for Unity's engine (cameras and the screen), not the real engine.
// Written from Unity's public documentation and from how the project calls it. The screen has a
// fixed size; the projection maths is real perspective maths over it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
    }

    /// <summary>A fixed 1920x1080 landscape screen at 96 dpi.</summary>
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
        public static float dpi => 96f;
        public static Rect safeArea => new Rect(0f, 0f, width, height);
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_Cameras = new List<Camera>();

        private float m_FieldOfView = 60f;
        private float m_NearClipPlane = 0.3f;
        private bool m_AllowHDR = true;

        public Camera()
        {
            s_Cameras.Add(this);
        }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                s_Cameras.RemoveAll(c => c.m_Destroyed);
                foreach (var c in s_Cameras)
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView
        {
            get => m_FieldOfView;
            set => m_FieldOfView = Mathf.Clamp(value, 1e-5f, 179f);
        }
        public bool allowHDR { get => m_AllowHDR; set => m_AllowHDR = value; }

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        /// <summary>x, y in 0..1 across the view (bottom-left origin); z is the depth along the camera's forward.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float z = local.z;
            float tan = (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            float w = Math.Abs(z) < 1e-7f ? (z < 0f ? -1e-7f : 1e-7f) : z;
            return new Vector3(local.x / (w * tan * aspect) * 0.5f + 0.5f, local.y / (w * tan) * 0.5f + 0.5f, z);
        }

        /// <summary>Pixels from the bottom-left of the screen; z is the depth along the camera's forward.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        /// <summary>A ray from the near plane through the given screen pixel (z is ignored).</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float nx = pos.x / pixelWidth * 2f - 1f;
            float ny = pos.y / pixelHeight * 2f - 1f;
            var t = transform;
            float tan = (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3(nx * tan * aspect, ny * tan, 1f);
            return new Ray(t.position + t.rotation * (local * m_NearClipPlane), t.rotation * local.normalized);
        }
    }
}
