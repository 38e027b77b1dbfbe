// Stand-in for the engine's rendering and its assets: Renderer, MeshRenderer, SkinnedMeshRenderer, Material,
// Shader, Texture, Texture2D (blank pixels, written as a real PNG), Sprite, Light and Camera. They draw nothing
// and hold their state.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] _materials;
        [NonSerialized] private bool _instanced;

        /// <summary>As Unity's: the first read gives this renderer its own copies of its materials (a blank one if it has none).</summary>
        public Material[] materials
        {
            get
            {
                if (!_instanced)
                {
                    _materials = _materials == null || _materials.Length == 0
                        ? new[] { new Material { name = name + " (Instance)" } }
                        : _materials.Select(m => m == null ? null : m.Copy()).ToArray();
                    _instanced = true;
                }
                return (Material[])_materials.Clone();
            }
            set
            {
                _materials = (Material[])value?.Clone() ?? new Material[0];
                _instanced = true;
            }
        }

        public Material material
        {
            get => materials.FirstOrDefault();
            set
            {
                Material[] list = materials;
                if (list.Length == 0) list = new Material[1];
                list[0] = value;
                materials = list;
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Shader : Object
    {
        internal Shader() { }

        /// <summary>A stable id for a property name (the CRC-32 of its UTF-8 bytes).</summary>
        public static int PropertyToID(string name) => (int)Crc32.Of(Encoding.UTF8.GetBytes(name ?? ""));
    }

    /// <summary>Keeps the values set on it by property id, and its enabled keywords.</summary>
    public class Material : Object
    {
        private static readonly int MainTex = Shader.PropertyToID("_MainTex");
        private readonly Dictionary<int, object> _properties = new Dictionary<int, object>();
        private readonly HashSet<string> _keywords = new HashSet<string>();

        internal Material() { }

        internal Material Copy()
        {
            var copy = new Material { name = name + " (Instance)" };
            foreach (var p in _properties) copy._properties[p.Key] = p.Value;
            copy._keywords.UnionWith(_keywords);
            return copy;
        }

        public Texture mainTexture
        {
            get => GetTexture(MainTex);
            set => SetTexture(MainTex, value);
        }

        public void SetColor(int nameID, Color value) => _properties[nameID] = value;
        public void SetFloat(int nameID, float value) => _properties[nameID] = value;
        public void SetTexture(int nameID, Texture value) => _properties[nameID] = value;
        public Color GetColor(int nameID) => _properties.TryGetValue(nameID, out object v) && v is Color c ? c : default;
        public float GetFloat(int nameID) => _properties.TryGetValue(nameID, out object v) && v is float f ? f : 0f;
        public Texture GetTexture(int nameID) => _properties.TryGetValue(nameID, out object v) ? v as Texture : null;

        public void EnableKeyword(string keyword) => _keywords.Add(keyword);
        public void DisableKeyword(string keyword) => _keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => _keywords.Contains(keyword);
    }

    public class Texture : Object
    {
        internal Texture() { }
    }

    public enum TextureFormat { RGB24 = 3 }

    /// <summary>A texture of blank (black) RGB pixels: nothing renders, so ReadPixels has nothing to copy.</summary>
    public class Texture2D : Texture
    {
        private int _width = 1, _height = 1;

        internal Texture2D() { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            _width = Math.Max(1, width);
            _height = Math.Max(1, height);
        }

        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>Takes the size of a PNG file's image (the pixels stay blank); false when the data isn't a PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71) return false;
            _width = Math.Max(1, (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19]);
            _height = Math.Max(1, (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23]);
            return true;
        }
        public void Apply() { }

        /// <summary>The pixels as a PNG file (8-bit RGB).</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + _width * 3]; // filter byte 0, then black pixels
                for (int y = 0; y < _height; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            BigEndian(header, 0, (uint)_width);
            BigEndian(header, 4, (uint)_height);
            header[8] = 8; // bit depth
            header[9] = 2; // colour type: RGB
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[4];
            BigEndian(buf, 0, (uint)data.Length);
            s.Write(buf, 0, 4);
            byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body, 0, body.Length);
            BigEndian(buf, 0, Crc32.Of(body));
            s.Write(buf, 0, 4);
        }

        private static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }
    }

    public class Sprite : Object
    {
        internal Sprite() { }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    /// <summary>A perspective camera over the whole screen; it renders nothing.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public int pixelWidth => Screen.width;

        /// <summary>The ray from the camera through a screen point (pixels, origin bottom-left).</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float w = Screen.width, h = Screen.height, tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float x = (2f * pos.x / w - 1f) * tan * w / h;
            float y = (2f * pos.y / h - 1f) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }

        /// <summary>Where a world point shows on the screen (pixels, origin bottom-left; z is its depth before the camera).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float w = Screen.width, h = Screen.height, tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            if (Math.Abs(local.z) < 1e-6f) return new Vector3(w / 2f, h / 2f, 0f);
            float x = local.x / local.z / (tan * w / h), y = local.y / local.z / tan;
            return new Vector3((x + 1f) * w / 2f, (y + 1f) * h / 2f, local.z);
        }
    }

    /// <summary>CRC-32 (as in PNG and zlib): Unity's name hashes and the PNG chunks.</summary>
    internal static class Crc32
    {
        private static readonly uint[] Table = Enumerable.Range(0, 256).Select(n =>
        {
            uint c = (uint)n;
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            return c;
        }).ToArray();

        public static uint Of(byte[] data)
        {
            uint c = 0xFFFFFFFFu;
            foreach (byte b in data) c = Table[(c ^ b) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }
    }
}
