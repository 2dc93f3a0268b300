// Stand-in for the Unity engine: the camera (screen <-> world conversions computed from its transform and the screen size; it draws nothing).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera on an active object tagged "MainCamera", looked up each time.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // A point of the camera's own space (x right, y up, z = depth along its forward) from viewport x, y (0..1) at depth z.
        Vector3 ViewportToLocal(float x, float y, float z)
        {
            float half = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((2f * x - 1f) * half * aspect, (2f * y - 1f) * half, z);
        }
        Vector3 LocalToWorld(Vector3 p) => transform.position + transform.rotation * p;

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 v = ScreenToViewportPoint(position);
            return LocalToWorld(ViewportToLocal(v.x, v.y, v.z));
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float half = orthographic ? orthographicSize : p.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((p.x / (half * aspect) + 1f) * 0.5f * Screen.width, (p.y / half + 1f) * 0.5f * Screen.height, p.z);
        }

        /// <summary>As Unity documents it: the ray starts on the near plane and goes through the screen point (z ignored).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 v = ScreenToViewportPoint(position);
            Vector3 origin = LocalToWorld(ViewportToLocal(v.x, v.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
    }
}
