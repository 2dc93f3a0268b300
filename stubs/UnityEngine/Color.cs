// Stand-in for the Unity engine: Color, Rect, Bounds and Ray as Unity documents them.

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        public static Color yellow => new Color(1f, 0.921568632f, 0.0156862754f, 1f);
        public static Color cyan => new Color(0f, 1f, 1f, 1f);
        public static Color magenta => new Color(1f, 0f, 1f, 1f);
        public static Color clear => new Color(0f, 0f, 0f, 0f);

        public static Color operator *(Color a, Color b) => new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
        // Unity compares colours as 4D vectors: equal when the squared distance is below 1e-10.
        public static bool operator ==(Color l, Color r)
        {
            float dr = l.r - r.r, dg = l.g - r.g, db = l.b - r.b, da = l.a - r.a;
            return dr * dr + dg * dg + db * db + da * da < 1e-10f;
        }
        public static bool operator !=(Color l, Color r) => !(l == r);
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        /// <summary>
        /// Unity keeps x and y as xMin and yMin and adds width or height for xMax and yMax, even
        /// when negative; this stub sorts the two ends, so Rect(10, 0, -4, 1) gives xMin 6 here but
        /// 10 in Unity.
        /// </summary>
        public float xMin => Mathf.Min(x, x + width);
        public float yMin => Mathf.Min(y, y + height);
        public float xMax => Mathf.Max(x, x + width);
        public float yMax => Mathf.Max(y, y + height);
    }

    /// <summary>A box given by its centre and size.</summary>
    public struct Bounds
    {
        readonly Vector3 centre, halfSize;

        public Bounds(Vector3 center, Vector3 size) { centre = center; halfSize = size * 0.5f; }

        public Vector3 min => centre - halfSize;
        public Vector3 max => centre + halfSize;
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

        public Vector3 origin { get; }
        public Vector3 direction { get; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }
}
