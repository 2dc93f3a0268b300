// Stand-in for the Unity engine: rendering as data the code reads back (renderers, materials, meshes, textures, sprites, text, lines). Nothing draws.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>Shader properties by name (colours, floats, textures, texture scale/offset), as materials and property blocks hold them.</summary>
    class ShaderValues : Dictionary<string, object>
    {
        public ShaderValues() { }
        public ShaderValues(ShaderValues other) : base(other) { }
        public T Get<T>(string name, T fallback = default) => TryGetValue(name, out object v) && v is T t ? t : fallback;
    }

    public sealed class Shader : Object
    {
    }

    public class Material : Object
    {
        ShaderValues values = new ShaderValues { ["_Color"] = Color.white };
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { shader = source.shader; name = source.name; values = new ShaderValues(source.values); }
        internal override Object CloneAsset() => new Material(this);

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public void SetColor(string name, Color value) => values[name] = value;
        public Color GetColor(string name) => values.Get<Color>(name);
        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => values.Get<float>(name);
        public void SetTexture(string name, Texture value) => values[name] = value;
        public Texture GetTexture(string name) => values.Get<Texture>(name);
        public void SetTextureScale(string name, Vector2 value) => values[name + "/scale"] = value;
    }

    public sealed class MaterialPropertyBlock
    {
        internal ShaderValues values = new ShaderValues();
        public bool isEmpty => values.Count == 0;
        public void Clear() => values.Clear();
        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => values.Get<float>(name);
    }

    public class Renderer : Component
    {
        Material mat;
        bool ownMaterial;
        ShaderValues block;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial { get => mat; set { mat = value; ownMaterial = false; } }
        /// <summary>This renderer's own copy of its material, made on first access (sharedMaterial then returns it too).</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    mat = mat != null ? new Material(mat) { name = mat.name + " (Instance)" } : new Material((Shader)null);
                    ownMaterial = true;
                }
                return mat;
            }
            set { mat = value; ownMaterial = true; }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) =>
            block = properties == null || properties.isEmpty ? null : new ShaderValues(properties.values);
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.Clear();
            if (block != null) foreach (var pair in block) dest.values[pair.Key] = pair.Value;
        }

        internal override void OnCloned(Component original)
        {
            if (ownMaterial && mat != null) mat = new Material(mat);
            if (block != null) block = new ShaderValues(block);
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        float[] weights = new float[0];
        public Mesh sharedMesh { get; set; }
        public float GetBlendShapeWeight(int index) => index >= 0 && index < weights.Length ? weights[index] : 0f;
        public void SetBlendShapeWeight(int index, float value)
        {
            if (index < 0) throw new IndexOutOfRangeException("SetBlendShapeWeight: negative index " + index);
            if (index >= weights.Length) Array.Resize(ref weights, index + 1);
            weights[index] = value;
        }
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] positions = { Vector3.zero, Vector3.forward };
        public Vector3 GetPosition(int index) => positions[index];
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length) Debug.LogError("SetPosition: the line has no point " + index);
            else positions[index] = position;
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        public bool emitting { get; set; } = true;
        /// <summary>Removes the trail's points; nothing moves a trail here, so it holds none.</summary>
        public void Clear() { }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public sealed class Mesh : Object
    {
        /// <summary>The mesh's bounding box in its own space (MeshCollider raycasts use it); set by the host.</summary>
        public Bounds bounds { get; set; }
        /// <summary>Set by the host, as the imported model would give it.</summary>
        public int blendShapeCount { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot and pixelsPerUnit arguments are ignored, so this sprite keeps neither, unlike
        /// Unity's Sprite, which exposes both.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
    }

    public enum FilterMode { Bilinear = 1 }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    /// <summary>Pixels kept as 8-bit RGBA, row by row from the bottom left, as Unity stores these formats.</summary>
    public sealed class Texture2D : Texture
    {
        byte[] data;
        public TextureFormat format { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The mipChain argument is ignored and only one level of pixels is stored, while Unity
        /// allocates mipmap levels when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            if (width < 0 || height < 0) throw new ArgumentException("Texture2D: a negative size");
            this.width = width;
            this.height = height;
            format = textureFormat;
            data = new byte[width * height * 4];
            if (format == TextureFormat.RGB24) for (int i = 3; i < data.Length; i += 4) data[i] = 255;
        }
        internal override Object CloneAsset()
        {
            var copy = (Texture2D)MemberwiseClone();
            copy.data = (byte[])data.Clone();
            return copy;
        }

        static byte Byte(float v) => (byte)Mathf.Round(Mathf.Clamp01(v) * 255f);
        Color Read(int i) => new Color(data[i * 4] / 255f, data[i * 4 + 1] / 255f, data[i * 4 + 2] / 255f, data[i * 4 + 3] / 255f);
        void Write(int i, Color c)
        {
            data[i * 4] = Byte(c.r); data[i * 4 + 1] = Byte(c.g); data[i * 4 + 2] = Byte(c.b);
            data[i * 4 + 3] = format == TextureFormat.RGB24 ? (byte)255 : Byte(c.a);
        }
        void CheckBlock(int x, int y, int w, int h)
        {
            if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > width || y + h > height)
                throw new ArgumentException("pixel block " + x + "," + y + " " + w + "x" + h + " does not fit a " + width + "x" + height + " texture");
        }

        /// <summary>Coordinates outside the texture wrap around (the default Repeat wrap mode).</summary>
        public Color GetPixel(int x, int y) => width == 0 || height == 0 ? Color.clear : Read(((y % height + height) % height) * width + (x % width + width) % width);
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) Write(y * width + x, color); }
        public Color[] GetPixels() => GetPixels(0, 0, width, height);
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            var colors = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) colors[j * blockWidth + i] = Read((y + j) * width + x + i);
            return colors;
        }
        public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("SetPixels: fewer colours than the block has pixels");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) Write((y + j) * width + x + i, colors[j * blockWidth + i]);
        }
        /// <summary>
        /// Apply does nothing here because nothing is drawn and the pixel array is already what
        /// GetPixels reads back, whereas Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        /// <summary>Copies the screen rectangle to (destX, destY); the screen holds no picture, so it reads as opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            int x0 = Mathf.Max(0, (int)source.x), y0 = Mathf.Max(0, (int)source.y);
            int x1 = Mathf.Min(Screen.width, (int)(source.x + source.width)), y1 = Mathf.Min(Screen.height, (int)(source.y + source.height));
            for (int sy = y0; sy < y1; sy++)
                for (int sx = x0; sx < x1; sx++) SetPixel(destX + sx - (int)source.x, destY + sy - (int)source.y, Color.black);
        }

        /// <summary>A PNG file of the pixels: RGB for RGB24 textures, RGBA otherwise.</summary>
        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++) raw.Write(data, (y * width + x) * 4, channels);
            }
            var idat = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionLevel.Optimal, true)) raw.WriteTo(z);

            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", idat.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] body)
        {
            var buf = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(buf, body.Length);
            s.Write(buf);
            byte[] t = Encoding.ASCII.GetBytes(type);
            s.Write(t);
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte[] part in new[] { t, body })
                foreach (byte b in part)
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1)));
                }
            BinaryPrimitives.WriteUInt32BigEndian(buf, ~crc);
            s.Write(buf);
        }
    }
}
