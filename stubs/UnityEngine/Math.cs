// Stand-in of Unity's engine: the vector, colour and number helpers that the scripts call.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        /// <summary>
        /// A zero vector gives NaN parts here, whereas Unity returns zero for a vector too small to
        /// normalise.
        /// </summary>
        public Vector3 normalized => this * (1f / Distance(this, zero));

        public void Set(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString() => $"({x}, {y}, {z})";

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public record struct Color(float r, float g, float b, float a);

    public static class ColorUtility
    {
        // Reads "#RRGGBB".
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            int rgb = 0;
            bool parsed = htmlString.StartsWith("#") && int.TryParse(htmlString.Substring(1), NumberStyles.HexNumber, null, out rgb);
            color = new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f, 1f);
            return parsed;
        }
    }

    public static class Mathf
    {
        public static int Abs(int value) => Math.Abs(value);
        /// <summary>
        /// With no values this throws, whereas Unity returns 0.
        /// </summary>
        public static int Max(params int[] values) => values.Max();
    }

    public static class LayerMask
    {
        // Unity's built-in layers, by number.
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// Layers that a project defines are skipped here, whereas Unity includes them.
        /// </summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
                if (Array.IndexOf(layers, name) >= 0)
                    mask |= 1 << Array.IndexOf(layers, name);
            return mask;
        }
    }
}
