// Unity 替身 (stand-in): not the real engine.
// 资源类型：只保存数据，不绘制、不发声
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGBA4444 = 13, PVRTC_RGBA2 = 31, PVRTC_RGBA4 = 33, ATC_RGBA8 = 36
    }
    public enum FilterMode { Bilinear = 1 }
    public enum SpriteDrawMode { Simple = 0, Tiled = 2 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public int width => m_Width;
        public int height => m_Height;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    /// <summary>LoadImage 读出 PNG/JPEG 的宽高并保存字节，EncodeToPNG/JPG 把它们还回来</summary>
    public sealed class Texture2D : Texture
    {
        byte[] m_Bytes;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }

        public bool LoadImage(byte[] data)
        {
            if (data == null) return false;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                m_Width = BigEndian(data, 16); m_Height = BigEndian(data, 20);
                format = TextureFormat.RGBA32; m_Bytes = data;
                return true;
            }
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        m_Height = (data[i + 5] << 8) | data[i + 6];
                        m_Width = (data[i + 7] << 8) | data[i + 8];
                        format = TextureFormat.RGB24; m_Bytes = data;
                        return true;
                    }
                    if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
                    i += 2 + ((data[i + 2] << 8) | data[i + 3]);
                }
            }
            m_Width = m_Height = 8;
            return false;
        }
        static int BigEndian(byte[] d, int i) => (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];

        /// <summary>
        /// This stub returns the loaded file's bytes unchanged, or a blank transparent PNG, and
        /// EncodeToJPG does the same. Unity encodes the texture's current pixels into the requested
        /// format.
        /// </summary>
        public byte[] EncodeToPNG() => m_Bytes ?? BlankPng(m_Width, m_Height);
        public byte[] EncodeToJPG() => m_Bytes ?? BlankPng(m_Width, m_Height);

        /// <summary>没有载入过图片的纹理：一张同样大小的全透明 PNG</summary>
        static byte[] BlankPng(int w, int h)
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            Put(ihdr, 0, w); Put(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (int y = 0; y < h; y++) z.Write(new byte[1 + w * 4]);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void Put(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[4];
            Put(head, 0, data.Length);
            s.Write(head);
            var body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte x in body)
            {
                crc ^= x;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            Put(head, 0, (int)~crc);
            s.Write(head);
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        /// <summary>
        /// This stub fixes the value at 100, unlike Unity, where Sprite.Create takes pixelsPerUnit
        /// as an argument and the sprite keeps it.
        /// </summary>
        public float pixelsPerUnit => 100f;
        public Bounds bounds => new Bounds((rect.size * 0.5f - pivot) / pixelsPerUnit, rect.size / pixelsPerUnit);

        /// <summary>pivot 是 0..1 的比例（Unity 的参数），保存为像素</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size) };
        }
    }

    public sealed class Font : Object
    {
    }

    public class Material : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }

    /// <summary>文字资源：Resources 下同名 .txt 文件的内容</summary>
    public sealed class TextAsset : Object
    {
        public string text { get; internal set; }
    }
}
